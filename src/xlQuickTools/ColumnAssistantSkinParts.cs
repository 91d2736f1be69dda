/*
 * The parts of the Column Assistant's skin bitmap that a tree row is drawn from: the left cap, the
 * stretched centre and the right cap, for a plain row and for a selected one.
 */
namespace AddinExpress.AddIns.xlQuickTools
{
    public enum ColumnAssistantSkinParts
    {
        NodeLeft,
        NodeCenter,
        NodeRight,
        FocusedNodeLeft,
        FocusedNodeCenter,
        FocusedNodeRight
    }
}
