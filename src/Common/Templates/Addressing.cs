/*
 * The shared templates' address helpers namespace. SelectAddressToClipboardModule imports it but
 * uses none of its members (the address forms come from adxRangeUtils), so it is declared empty.
 */
namespace AddinExpress.AddIns.Templates.Addressing.L2T
{
}
