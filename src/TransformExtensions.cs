/*
 * Transform extensions: a depth-first search by name, and the slash-separated path from the root
 * down to a transform.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Transform Extension 모음
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// name 과 매치되는 tm의 querying한 child 를 리턴 한다
    /// </summary>
    /// <param name="tm"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Transform FindRecursively(this Transform tm, string name)
    {
        if (tm.name.Equals(name))
        {
            // 자기 자신과 name이 같으면 return
            return tm;
        }

        // Transform.Find only checks direct children or a slash path. Deeper matches come from the
        // loop below, which visits children in order and returns the first hit, or null.
        Transform ret2 = tm.Find(name);
        if (ret2 != null)
        {
            // tm.Find(name)으로 찾아지면 return
            return ret2;
        }

        // recusive하게 child로 들어가며 검색
        for (int i = 0; i < tm.childCount; i++)
        {
            Transform child = tm.GetChild(i);
            ret2 = FindRecursively(child, name);
            if (ret2 != null)
                return ret2;
        }

        return null;
    }

    /// <summary>
    /// "/" 단위로 path만들기
    /// </summary>
    /// <param name="tm"></param>
    /// <returns></returns>
    public static string GetFullPathName(this Transform tm)
    {
        // Each ancestor's name is inserted at the front, e.g. Button under Panel under Canvas
        // gives "Canvas/Panel/Button".
        StringBuilder path = new StringBuilder(tm.name);

        Transform tip = tm.parent;
        while (tip != null)
        {
            path.Insert(0, "/");
            path.Insert(0, tip.name);

            tip = tip.parent;
        }

        return path.ToString();
    }
}
