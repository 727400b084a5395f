// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmVariables (the named variables of a state machine, or the global
// ones of PlayMakerGlobals; Find* gives null for an unknown name, Get* a new unbound variable).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// This stub keeps only float, int, bool, string, GameObject and Vector3 variables, whereas
    /// PlayMaker's FsmVariables also holds other kinds, such as Vector2 and Color variables.
    /// </summary>
    [Serializable]
    public class FsmVariables
    {
        [SerializeField]
        private List<FsmFloat> floatVariables = new List<FsmFloat>();
        [SerializeField]
        private List<FsmInt> intVariables = new List<FsmInt>();
        [SerializeField]
        private List<FsmBool> boolVariables = new List<FsmBool>();
        [SerializeField]
        private List<FsmString> stringVariables = new List<FsmString>();
        [SerializeField]
        private List<FsmGameObject> gameObjectVariables = new List<FsmGameObject>();
        [SerializeField]
        private List<FsmVector3> vector3Variables = new List<FsmVector3>();

        public static FsmVariables GlobalVariables
        {
            get { return PlayMakerGlobals.Instance.Variables; }
        }

        private static T Find<T>(List<T> list, string name) where T : NamedVariable
        {
            if (list == null || name == null)
                return null;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].Name == name)
                    return list[i];
            }
            return null;
        }

        public FsmFloat FindFsmFloat(string name)
        {
            return Find(floatVariables, name);
        }

        public FsmInt FindFsmInt(string name)
        {
            return Find(intVariables, name);
        }

        public FsmBool FindFsmBool(string name)
        {
            return Find(boolVariables, name);
        }

        public FsmString FindFsmString(string name)
        {
            return Find(stringVariables, name);
        }

        public FsmGameObject FindFsmGameObject(string name)
        {
            return Find(gameObjectVariables, name);
        }

        public FsmFloat GetFsmFloat(string name)
        {
            return FindFsmFloat(name) ?? new FsmFloat(name);
        }

        public FsmInt GetFsmInt(string name)
        {
            return FindFsmInt(name) ?? new FsmInt(name);
        }

        public FsmBool GetFsmBool(string name)
        {
            return FindFsmBool(name) ?? new FsmBool(name);
        }

        public FsmString GetFsmString(string name)
        {
            return FindFsmString(name) ?? new FsmString(name);
        }

        public FsmGameObject GetFsmGameObject(string name)
        {
            return FindFsmGameObject(name) ?? new FsmGameObject(name);
        }

        // The variable of that name whatever its kind (for an action's field bound to a variable).
        internal NamedVariable FindVariable(string name, Type type)
        {
            if (type == typeof(FsmFloat))
                return FindFsmFloat(name);
            if (type == typeof(FsmInt))
                return FindFsmInt(name);
            if (type == typeof(FsmBool))
                return FindFsmBool(name);
            if (type == typeof(FsmString))
                return FindFsmString(name);
            if (type == typeof(FsmGameObject))
                return FindFsmGameObject(name);
            // Vector3 variables are reachable here only through FindVariable; PlayMaker's
            // FsmVariables also offers FindFsmVector3 and GetFsmVector3, which this stub lacks.
            if (type == typeof(FsmVector3))
                return Find(vector3Variables, name);
            return null;
        }

        internal void Add(NamedVariable variable)
        {
            if (variable is FsmFloat)
                floatVariables.Add((FsmFloat)variable);
            else if (variable is FsmInt)
                intVariables.Add((FsmInt)variable);
            else if (variable is FsmBool)
                boolVariables.Add((FsmBool)variable);
            else if (variable is FsmString)
                stringVariables.Add((FsmString)variable);
            else if (variable is FsmGameObject)
                gameObjectVariables.Add((FsmGameObject)variable);
            else if (variable is FsmVector3)
                vector3Variables.Add((FsmVector3)variable);
        }
    }
}
