/*
 * Delegate signature for BarcodeRead handlers: the sender plus a BarcodeReadEventArgs.
 */
using System.Runtime.CompilerServices;
namespace Honeywell.Mobility.DataCollection
{
    public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs e);
}
