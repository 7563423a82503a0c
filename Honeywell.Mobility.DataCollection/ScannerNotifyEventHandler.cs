/*
 * Delegate signature for ScannerNotify handlers: the sender plus a ScannerNotifyEventArgs.
 */
using System.Runtime.CompilerServices;
namespace Honeywell.Mobility.DataCollection
{
    public delegate void ScannerNotifyEventHandler(object sender, ScannerNotifyEventArgs e);
}
