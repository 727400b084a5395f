// Stand-in for the Unity engine: a component whose serialized data is more than plain fields (a state machine's
// graph, a sequence's timeline) reads the rest of its element in a view file itself.
using System.Xml.Linq;

namespace UnityEngine.StandIn
{
    public interface IViewReader
    {
        void ReadView(XElement element, ViewContext context);
    }
}
