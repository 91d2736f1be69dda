/*
 * The operations of the Calculate group, in the order of its drop-down after None. The int value of
 * an operation is what the recent-operations list keeps in the registry.
 */
namespace AddinExpress.AddIns.xlQuickTools
{
    public enum RangeOperationTypes
    {
        None,
        Plus,
        Minus,
        Multiply,
        Divide,
        Percent,
        PlusPercent,
        MinusPercent
    }
}
