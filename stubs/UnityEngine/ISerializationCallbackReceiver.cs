// Stand-in for the Unity engine: UnityEngine.ISerializationCallbackReceiver (called around a view's read and a clone).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
