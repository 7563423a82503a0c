/*
 * Delegate signature for BarcodeReadError handlers: the sender plus a BarcodeReadErrorEventArgs.
 */
using System.Runtime.CompilerServices;
namespace Honeywell.Mobility.DataCollection
{
    public delegate void BarcodeReadErrorEventHandler(object sender, BarcodeReadErrorEventArgs e);
}
