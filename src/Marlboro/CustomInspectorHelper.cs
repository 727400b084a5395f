namespace Marlboro
{
	/// <summary>
	/// Marks a component that the editor's custom inspector helps to set up (a label helper's
	/// string id); it asks nothing of the component at run time.
	/// </summary>
	public interface CustomInspectorHelper
	{
	}
}
