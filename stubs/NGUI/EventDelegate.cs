// Stand-in for NGUI: EventDelegate (a call kept as a target behaviour and a method name, so that it can be set in a
// view and survives Instantiate, or as a plain delegate; Add, Set, Remove, Execute over lists, as NGUI does), with
// the parameters a view gives it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps a call either as a raw delegate (mRawDelegate, when its target is no behaviour) or as a
/// target and a method name, which Cache resolves on the first Execute. A parameterless void method
/// becomes a cached Callback; any other method is invoked by reflection with the view's parameters.
/// Setting target or methodName drops whatever was cached. The static list helpers compare entries
/// with Equals, so Add skips a call that is already listed and Remove drops only the first match.
/// </summary>
[Serializable]
public class EventDelegate
{
    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    [SerializeField] private Parameter[] mParameters;

    public bool oneShot = false;

    [NonSerialized] private Callback mCachedCallback;
    [NonSerialized] private bool mRawDelegate = false;
    [NonSerialized] private bool mCached = false;
    [NonSerialized] private MethodInfo mMethod;

    public delegate void Callback();

    // A parameter of the call as a view sets it: the object given (for a component parameter, that object's component).
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
    }

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            mCachedCallback = null;
            mRawDelegate = false;
            mCached = false;
            mMethod = null;
        }
    }

    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            mCachedCallback = null;
            mRawDelegate = false;
            mCached = false;
            mMethod = null;
        }
    }

    public bool isValid
    {
        get
        {
            return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName));
        }
    }

    public bool isEnabled
    {
        get
        {
            if (mRawDelegate && mCachedCallback != null)
                return true;
            if (mTarget == null)
                return false;
            return mTarget.enabled;
        }
    }

    private static bool IsValid(Callback callback)
    {
        return callback != null && callback.Method != null;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return !isValid;
        Callback callback = obj as Callback;
        if (callback != null)
        {
            if (callback.Equals(mCachedCallback))
                return true;
            MonoBehaviour mb = callback.Target as MonoBehaviour;
            return mb != null && mTarget == mb && string.Equals(mMethodName, callback.Method.Name);
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
        {
            if (mRawDelegate || del.mRawDelegate)
                return mRawDelegate == del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    private void Set(Callback call)
    {
        Clear();
        if (call == null || !IsValid(call))
            return;
        mTarget = call.Target as MonoBehaviour;
        if (mTarget == null)
        {
            mRawDelegate = true;
            mCachedCallback = call;
            mMethodName = null;
        }
        else
        {
            // A method of a behaviour is kept by name, as NGUI does, so that a copy made by Instantiate calls the copy.
            mMethodName = call.Method.Name;
            mRawDelegate = false;
            mCachedCallback = call;
            mCached = true;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mRawDelegate = false;
        mCachedCallback = null;
        mCached = false;
        mMethod = null;
    }

    private void Cache()
    {
        mCached = true;
        if (mRawDelegate)
            return;
        mCachedCallback = null;
        mMethod = null;
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
            return;
        mMethod = FindMethod(mTarget.GetType(), mMethodName);
        if (mMethod == null)
        {
            // A view names the target by its object: the behaviour of that object that has the method is meant.
            foreach (MonoBehaviour mb in mTarget.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb != null ? FindMethod(mb.GetType(), mMethodName) : null;
                if (m != null)
                {
                    mTarget = mb;
                    mMethod = m;
                    break;
                }
            }
        }
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return;
        }
        if (mMethod.GetParameters().Length == 0 && mMethod.ReturnType == typeof(void))
        {
            mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethod);
            mMethod = null;
        }
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        MethodInfo found = null;
        for (Type t = type; t != null && found == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == name && !m.IsGenericMethodDefinition)
                {
                    found = m;
                    if (m.GetParameters().Length == 0)
                        break;
                }
            }
        }
        return found;
    }

    // Calls the delegate; a method that takes parameters gets those the view sets (mParameters), else their defaults.
    public bool Execute()
    {
        if (!mCached)
            Cache();
        if (mCachedCallback != null)
        {
            if (!mRawDelegate && mTarget == null)
                return false;
            mCachedCallback();
            return true;
        }
        if (mMethod != null && mTarget != null)
        {
            ParameterInfo[] ps = mMethod.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object given = mParameters != null && i < mParameters.Length ? mParameters[i].obj : null;
                if (given is GameObject && typeof(Component).IsAssignableFrom(pt))
                    given = ((GameObject)given).GetComponent(pt);
                args[i] = given != null && pt.IsInstanceOfType(given) ? given : ps[i].HasDefaultValue ? ps[i].DefaultValue : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
            }
            try
            {
                mMethod.Invoke(mTarget, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        if (mTarget != null)
            return mTarget.GetType().Name + "/" + mMethodName;
        return mRawDelegate ? "[delegate]" : null;
    }

    // Calls each delegate of the list in turn; one that throws is logged and the rest still run; a one-shot delegate
    // is removed after its call.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex.InnerException ?? ex);
                }
                if (i >= list.Count)
                    break;
                if (list[i] != del)
                    continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null)
        {
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                EventDelegate del = list[i];
                if (del != null && del.isValid)
                    return true;
            }
        }
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
            return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
            return null;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback))
                return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        Add(list, ev, ev.oneShot);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null)
            return;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev))
                return;
        }
        EventDelegate copy = ev.mRawDelegate ? new EventDelegate(ev.mCachedCallback) : new EventDelegate(ev.mTarget, ev.mMethodName);
        copy.oneShot = oneShot;
        copy.mParameters = ev.mParameters;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null)
        {
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                EventDelegate del = list[i];
                if (del != null && del.Equals(callback))
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null)
        {
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                EventDelegate del = list[i];
                if (del != null && del.Equals(ev))
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }
}
