// Stand-in for 3ds Max, the host program: the parts of its .NET API that the plug-in calls, and
// no more. Scene.cs implements them over a plain text scene; Host.cs is the host's window.

namespace Autodesk.Max
{
    public static class GlobalInterface
    {
        public static IGlobal Instance { get; set; }
    }

    public interface IGlobal
    {
        IInterface13 COREInterface13 { get; }
        IHold TheHold { get; }
    }

    public interface IInterface13
    {
        string GetDir(int which);
        void ClearNodeSelection(bool redraw);
        IINode RootNode { get; }
        void SelectNode(IINode node, bool clearSelection);
        string CurFileName { get; }
        bool ExportToFile(string name, bool suppressPrompts, uint options, object exportClassId);
    }

    /// <summary>
    /// The undo buffer: each Begin..Accept pair is one undo step.
    /// </summary>
    public interface IHold
    {
        void Begin();
        void Accept(string name);
    }

    public interface IINode
    {
        int NumberOfChildren { get; }
        IINode GetChildNode(int i);
        bool Selected { get; }
    }
}

namespace UiViewModels.Actions
{
    /// <summary>
    /// A ribbon command: the host shows ActionText under Category and calls Execute on a press.
    /// </summary>
    public abstract class CuiActionCommandAdapter
    {
        public abstract string ActionText { get; }
        public abstract string Category { get; }
        public abstract string InternalActionText { get; }
        public abstract string InternalCategory { get; }
        public abstract void Execute(object parameter);
    }
}
