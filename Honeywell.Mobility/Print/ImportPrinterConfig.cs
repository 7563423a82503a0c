/*
 * Reads a line-printer configuration XML file with one forward-only XmlTextReader and copies
 * element attributes into the settings objects the caller passes by reference. ParseXML drives the
 * sequence. ValidateXML opens the file and checks the root element and its version text. The
 * printer's element under Printers then names the notification set, status set and port entry that
 * the later steps look up under Notifications, GetStatusSettings and PrinterPorts. FindSection
 * only moves the shared reader forward, so the file must hold those sections in call order.
 * EnumeratePrinters opens its own reader to list printers and display names.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace Honeywell.Mobility.Print
{
    /// <summary>
    /// Class used to read the Xml file in which the printer configurations are stored.
    /// </summary>
    class ImportPrinterConfig
    {
        /// <summary>
        /// Top tag of the file.
        /// </summary>
        private const string LINEPRINTERCONFIG = "LinePrinterConfig";
        /// <summary>
        /// Text containing the format version of the file.
        /// </summary>
        private const string FORMATVERSION = "FormatVersion = 1.0";

        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string PRINTERS = "Printers";
        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string NOTIFICATIONS = "Notifications";
        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string MESSAGE = "Message";
        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string PRINTERPORTS = "PrinterPorts";
        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string GETSTATUSSETTINGS = "GetStatusSettings";
        /// <summary>
        /// A tag in the file.
        /// </summary>
        private const string COMMAND = "Command";

        /// <summary>
        /// Parses the XML file containing the printer configurations.
        /// </summary>
        /// <param name="FileName">The target file name.</param>
        /// <param name="Section">The target printer.</param>
        /// <param name="PrnSet">The printer settings object filled in by the parsed data.</param>
        /// <param name="PortSet">The port settings object filled in by the parsed data.</param>
        /// <param name="msgs">The list of common printer messages to be updated by the parsed data.</param>
        /// <param name="statusSettings">The list of status settings to be updated by the parsed data.</param>
        internal static void ParseXML(string FileName, string Section, ref PrinterSettings PrnSet, ref PortSettings PortSet, ref List<MsgSettings> msgs, ref List<StatusSettings> statusSettings)
        {
            // Declared outside the try so the catch block can close whatever reader ValidateXML
            // managed to open before a failure.
            XmlTextReader xtrReader = null;

            try
            {

                // Opens the file and leaves the reader just past the root element's version text.
                // The reader comes back through the ref parameter, so it is already set when the
                // version check throws.
                ValidateXML(FileName, Section, ref xtrReader);

                // ValidateXML either assigns a reader or throws, so this only keeps a null reader
                // from reaching the section readers below.
                if (xtrReader == null)
                {
                    throw new System.Exception("xtrReader is NULL");
                }

                // Must run first: it fills PrnSet, whose Notification, Statuses, EntryName and
                // FileName values select what the next three calls read. It throws if the printer
                // or the Printers element is missing.
                GetPrinterSettings(Section, ref PrnSet, ref xtrReader);

                // Each of the following calls continues from where the previous one left the
                // reader. Notifications therefore has to come after the printer's element in the
                // file, GetStatusSettings after that, and PrinterPorts last. A section placed
                // earlier has already been passed and would not be found.
                GetPrinterNotifications(PrnSet.Notification.GetStr(), ref msgs, ref xtrReader);

                GetPrinterStatusSettings(PrnSet.Statuses.GetStr(), ref statusSettings, ref xtrReader);

                // Port settings are required only when the printer's FileName attribute is empty.
                // Example: with FileName empty and no matching entry under PrinterPorts,
                // GetPortSettings throws; with FileName set, the same file is accepted.
                GetPortSettings(PrnSet.EntryName.GetStr(), ref PortSet, ref xtrReader, PrnSet.FileName.GetStr().Length == 0);


                // Closes the file on the normal path; the catch block below closes it on failure.
                if (xtrReader != null)
                {
                    xtrReader.Close();
                }
            }
            catch (Exception e)
            {
                // Closed before any rethrow so a failed parse does not leave the file open.
                if (xtrReader != null)
                {
                    xtrReader.Close();
                }

                // Errors raised by the helpers are passed on unchanged, keeping their specific
                // message.
                if (e is CommunicationEngineException)
                {
                    throw (CommunicationEngineException)e;
                }
                else if (e is XmlException)
                {
                    // Malformed XML becomes a CONFIG_ERROR with ERROR_INVALIDXML and keeps the
                    // XmlException as its inner exception.
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Unexpected Error", e);
                }
                else
                {
                    // Anything else becomes a SYSTEM_ERROR E_UNEXPECTED without the original
                    // exception attached. This includes the FormatException or OverflowException
                    // that UInt16.Parse or Byte.Parse throws on a bad ErrNo, Level or MsgSearch
                    // value. Example: ErrNo="70000" exceeds the UInt16 limit of 65535 and lands
                    // here.
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.SYSTEM_ERROR, CommunicationEngineException.E_UNEXPECTED, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Unexpected Error");
                }

            }
        }

        /// <summary>
        /// Traverses the Xml file to extract port setting data.
        /// </summary>
        /// <param name="section">The target printer.</param>
        /// <param name="portSet">The port settings object filled in by the parsed data.</param>
        /// <param name="xtrReader">The XML reader to use for parsing.</param>
        /// <param name="required">Indicates whether port settings are required or not.</param>
        internal static void GetPortSettings(string section, ref PortSettings portSet, ref XmlTextReader xtrReader, bool required)
        {

            // Collects the reason for a failure so one exception can be thrown at the end. It
            // stays null when nothing is wrong, or when a missing entry is not required.
            string errStr = null;

            // An empty or null entry name skips the port step entirely without error, even when
            // required is true, and leaves the reader where it was.
            if ((section != null) && (section.Length > 0))
            {
                // Searches forward from the reader's current position, normally just past the
                // status section, for the PrinterPorts start tag.
                if (FindSection(PRINTERPORTS, XmlNodeType.Element, ref xtrReader))
                {
                    // Default retry count, set once PrinterPorts is found and before the
                    // attributes are read. If PrinterPorts is missing, this default is not
                    // applied.
                    portSet.BtRetries.Put("1");
                    // Looks for an element whose name equals the printer's EntryName. The search
                    // is not bounded by the end of PrinterPorts, so it takes the first such
                    // element anywhere later in the file.
                    if (FindSection(section, XmlNodeType.Element, ref xtrReader))
                    {
                        // Copies each attribute into the PortSettings field named by its case
                        // label. Names are compared case-sensitively with the exact spelling of
                        // each label, including mixed-case ones such as IRServiceName and
                        // ReadIntervalTimeout. An attribute with any other name is ignored.
                        for (int i = 0; i < xtrReader.AttributeCount; i++)
                        {
                            xtrReader.MoveToAttribute(i);
                            // Empty attribute values are skipped, so they leave whatever portSet
                            // already held in place.
                            if (xtrReader.Value.Length != 0)
                            {
                                xtrReader.Value.Trim();
                                switch (xtrReader.Name)
                                {

                                    case "ADDRESS":
                                        portSet.Address.Put(xtrReader.Value);
                                        break;

                                    case "IPCONNECTRETRIES":
                                        portSet.IPConnectRetries.Put(xtrReader.Value);
                                        break;

                                    case "IPCONNECTRETRYDELAY":
                                        portSet.IPConnectRetryDelay.Put(xtrReader.Value);
                                        break;

                                    case "BTCONNECTRETRIES":
                                        portSet.BTConnectRetries.Put(xtrReader.Value);
                                        break;

                                    case "BTCONNECTRETRYDELAY":
                                        portSet.BTConnectRetryDelay.Put(xtrReader.Value);
                                        break;

                                    case "IRCONNECTRETRIES":
                                        portSet.IRConnectRetries.Put(xtrReader.Value);
                                        break;

                                    case "IRCONNECTRETRYDELAY":
                                        portSet.IRConnectRetryDelay.Put(xtrReader.Value);
                                        break;

                                    case "IPPORT":
                                        portSet.IPPort.Put(xtrReader.Value);
                                        break;

                                    case "IPMAXWRITESIZE":
                                        portSet.IPMaxWriteSize.Put(xtrReader.Value);
                                        break;

                                    case "IPMAXREADSIZE":
                                        portSet.IPMaxReadSize.Put(xtrReader.Value);
                                        break;

                                    case "IPDATAWRITETIMEOUT":
                                        portSet.IPDataWriteTimeout.Put(xtrReader.Value);
                                        break;

                                    case "IPWRITEINTERVALTIMEOUT":
                                        portSet.IPWriteIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "IPREADINTERVALTIMEOUT":
                                        portSet.IPReadIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "BTPIN":
                                        portSet.BTPin.Put(xtrReader.Value);
                                        break;

                                    case "BTMAXWRITESIZE":
                                        portSet.BTMaxWriteSize.Put(xtrReader.Value);
                                        break;

                                    case "BTMAXREADSIZE":
                                        portSet.BTMaxReadSize.Put(xtrReader.Value);
                                        break;

                                    case "BTDATAWRITETIMEOUT":
                                        portSet.BTDataWriteTimeout.Put(xtrReader.Value);
                                        break;

                                    case "BTWRITEINTERVALTIMEOUT":
                                        portSet.BTWriteIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "BTREADINTERVALTIMEOUT":
                                        portSet.BTReadIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "IRDISCOVERYRETRIES":
                                        portSet.IRDiscoveryRetries.Put(xtrReader.Value);
                                        break;

                                    case "IRDISCOVERYDELAY":
                                        portSet.IRDiscoveryDelay.Put(xtrReader.Value);
                                        break;

                                    case "IRServiceName":
                                        portSet.IRServiceName.Put(xtrReader.Value);
                                        break;

                                    case "IRMAXWRITESIZE":
                                        portSet.IRMaxWriteSize.Put(xtrReader.Value);
                                        break;

                                    case "IRMAXREADSIZE":
                                        portSet.IRMaxReadSize.Put(xtrReader.Value);
                                        break;

                                    case "IRDATAWRITETIMEOUT":
                                        portSet.IRDataWriteTimeout.Put(xtrReader.Value);
                                        break;

                                    case "IRWRITEINTERVALTIMEOUT":
                                        portSet.IRWriteIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "IRREADINTERVALTIMEOUT":
                                        portSet.IRReadIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "BAUD":
                                        portSet.Baud.Put(xtrReader.Value);
                                        break;

                                    case "CTS":
                                        portSet.CTS.Put(xtrReader.Value);
                                        break;

                                    case "DATABITS":
                                        portSet.DataBits.Put(xtrReader.Value);
                                        break;

                                    case "DSR":
                                        portSet.DSR.Put(xtrReader.Value);
                                        break;

                                    case "DTR":
                                        portSet.DTR.Put(xtrReader.Value);
                                        break;

                                    case "PARITY":
                                        portSet.Parity.Put(xtrReader.Value);
                                        break;

                                    case "PORT":
                                        portSet.ConnectionPort.Put(xtrReader.Value);
                                        break;

                                    case "STOPBITS":
                                        portSet.StopBits.Put(xtrReader.Value);
                                        break;

                                    case "XONXOFF":
                                        portSet.XOnXOff.Put(xtrReader.Value);
                                        break;

                                    case "RTS":
                                        portSet.RTS.Put(xtrReader.Value);
                                        break;

                                    // Overrides the default of "1" set above; because empty values
                                    // are skipped, BtRetries="" keeps that default.
                                    case "BtRetries":
                                        portSet.BtRetries.Put(xtrReader.Value);
                                        break;

                                    case "ReadIntervalTimeout":
                                        portSet.ReadIntervalTimeout.Put(xtrReader.Value);
                                        break;

                                    case "ReadTotalTimeoutConstant":
                                        portSet.ReadTotalTimeoutConstant.Put(xtrReader.Value);
                                        break;

                                    case "ReadTotalTimeoutMultiplier":
                                        portSet.ReadTotalTimeoutMultiplier.Put(xtrReader.Value);
                                        break;

                                    case "WriteTotalTimeoutConstant":
                                        portSet.WriteTotalTimeoutConstant.Put(xtrReader.Value);
                                        break;

                                    case "WriteTotalTimeoutMultiplier":
                                        portSet.WriteTotalTimeoutMultiplier.Put(xtrReader.Value);
                                        break;

                                    case "IPADDRESS":
                                        portSet.IPAddress.Put(xtrReader.Value);
                                        break;

                                    case "IRModeIRLMP":
                                        portSet.IRModeIRLMP.Put(xtrReader.Value);
                                        break;

                                }

                            }
                        }

                        // Moves from the attributes to the node that follows the element's start
                        // tag. The element's text content is expected there and becomes the port.
                        xtrReader.Read();
                        // Unlike a missing entry, an entry without text content is an error even
                        // when ports are not required. A self-closing entry element puts a
                        // non-text node here and ends up in the else branch.
                        if (xtrReader.NodeType == XmlNodeType.Text)
                        {
                            if (xtrReader.Value.Length > 0)
                            {
                                xtrReader.Value.Trim();
                                // Leading and trailing whitespace is removed from the stored
                                // value, so a text of " COM3 " is stored as "COM3".
                                portSet.Port.Put(xtrReader.Value.Trim());
                            }
                            else
                            {
                                errStr = "Issue found looking for port text.";
                            }
                        }
                        else
                        {
                            errStr = "Issue found looking for port text.";
                        }
                    }
                    else
                    {
                        // errStr is still null at this point, so the message is set only when
                        // ports are required. Otherwise the missing entry is accepted and portSet
                        // keeps what it held, plus the BtRetries default.
                        errStr = errStr == null && required ? "Issue found looking for " + section + " element." : errStr;
                    }
                }
                else
                {
                    // The same rule applies to a missing PrinterPorts element: it is an error only
                    // when required. Once FindSection fails here the reader is at end of file.
                    errStr = errStr == null && required ? "Issue found looking for PrinterPorts element." : errStr;
                }

                // Raised as a configuration error carrying the collected reason after the common
                // prefix.
                if (errStr != null)
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  " + errStr);
                }
            }
        }

        /// <summary>
        /// Traverses the Xml file to extract notification data.
        /// </summary>
        /// <param name="section">The target printer.</param>
        /// <param name="msgs">The list of object containing notification type settings which is filled with the parsed data.</param>
        /// <param name="xtrReader"> The XML reader to use for parsing.</param>
        internal static void GetPrinterNotifications(string section, ref List<MsgSettings> msgs, ref XmlTextReader xtrReader)
        {
            MsgSettings newMsg = null;

            // An empty or null set name skips the step without error and without moving the
            // reader. The count check below is inside this branch, so no messages are required
            // then.
            if ((section != null) && (section.Length > 0))
            {

                // Both searches move forward only. If Notifications or the named set is absent,
                // nothing is added and the count check below throws. A failed search also leaves
                // the reader at end of file.
                if (FindSection(NOTIFICATIONS, XmlNodeType.Element, ref xtrReader))
                {

                    if (FindSection(section, XmlNodeType.Element, ref xtrReader))
                    {

                        // Reads node by node and stops at the first node whose name is not
                        // Message, normally the set's end tag, which is consumed here. The
                        // reader's whitespace handling skips indentation, so consecutive Message
                        // elements are read back to back. Any other node in between, such as a
                        // comment, ends the list. An end tag named Message also passes the test
                        // and adds an entry holding only the defaults.
                        while (xtrReader.Read() && (xtrReader.Name == MESSAGE))
                        {

                            // Defaults used when an attribute is absent: level 0, search mode 1,
                            // number 0 and no message text.
                            newMsg = new MsgSettings();
                            newMsg.ErrLevel = 0;
                            newMsg.ErrMsgSearch = 1;
                            newMsg.ErrNum = 0;
                            newMsg.ErrPrinterMsg = null;

                            // Attribute names are matched case-sensitively; unknown attributes are
                            // ignored.
                            for (int i = 0; i < xtrReader.AttributeCount; i++)
                            {

                                xtrReader.MoveToAttribute(i);
                                xtrReader.Value.Trim();

                                switch (xtrReader.Name)
                                {

                                    case "ErrNo":
                                        // UInt16.Parse accepts 0 to 65535. A non-numeric or
                                        // out-of-range value throws, and ParseXML reports it as an
                                        // unexpected system error rather than a configuration
                                        // error.
                                        newMsg.ErrNum = UInt16.Parse(xtrReader.Value);
                                        break;

                                    case "Level":
                                        // Byte.Parse limits Level and MsgSearch to 0 to 255; for
                                        // example Level="256" throws an OverflowException.
                                        newMsg.ErrLevel = Byte.Parse(xtrReader.Value);
                                        break;

                                    case "MsgSearch":
                                        newMsg.ErrMsgSearch = Byte.Parse(xtrReader.Value);
                                        break;

                                    case "PrinterMsg":
                                        // The attribute value is kept as the message text.
                                        newMsg.ErrPrinterMsg = xtrReader.Value;
                                        break;

                                }

                            }

                            // Every Message node read adds one entry, in file order.
                            msgs.Add(newMsg);
                        }

                    }
                }

                // The check is on the whole list. If msgs already held entries before the call, no
                // error is raised even when nothing was found here. Example: a fresh list and a
                // set name that matches no element leaves Count at 0 and throws.
                if (msgs.Count == 0)
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  Can't find " + section + " element.");
                }

            }

        }

        /// <summary>
        /// Traverses the Xml file to extract data concerning printer status.
        /// </summary>
        /// <param name="section">The target printer.</param>
        /// <param name="statusMsgs">The list of object containing status query settings which is filled with the parsed data.</param>
        /// <param name="xtrReader">The XML reader to use for parsing.</param>
        internal static void GetPrinterStatusSettings(string section, ref List<StatusSettings> statusMsgs, ref XmlTextReader xtrReader)
        {
            // Reused for each Command and each nested Message. Each pass creates new objects, so
            // no two list entries share an instance.
            StatusSettings newStatus = null;
            MsgSettings newMsg = null;

            // As with notifications, an empty or null status set name skips the step without error
            // and without the count check.
            if ((section != null) && (section.Length > 0))
            {

                // Searched forward from where the notification step left the reader, so
                // GetStatusSettings must follow Notifications in the file.
                if (FindSection(GETSTATUSSETTINGS, XmlNodeType.Element, ref xtrReader))
                {

                    if (FindSection(section, XmlNodeType.Element, ref xtrReader))
                    {

                        // Each iteration handles one Command element. The loop ends when the node
                        // read after a Command's contents is not a Command, normally the set's end
                        // tag.
                        while (xtrReader.Read() && (xtrReader.Name == COMMAND))
                        {

                            newStatus = new StatusSettings();

                            // Copies the six recognised attributes by exact, case-sensitive name.
                            // Unlike the printer and port readers, this loop has no empty-value
                            // check, so empty values are stored too.
                            for (int i = 0; i < xtrReader.AttributeCount; i++)
                            {

                                xtrReader.MoveToAttribute(i);
                                xtrReader.Value.Trim();

                                switch (xtrReader.Name)
                                {

                                    case "StatusInit":
                                        newStatus.StatusInit.Put(xtrReader.Value);
                                        break;

                                    case "StatusInitDelay":
                                        newStatus.StatusInitDelay.Put(xtrReader.Value);
                                        break;

                                    case "StatusPrefix":
                                        newStatus.StatusPrefix.Put(xtrReader.Value);
                                        break;

                                    case "StatusCommandDelay":
                                        newStatus.StatusCommandDelay.Put(xtrReader.Value);
                                        break;

                                    case "StatusPostfix":
                                        newStatus.StatusPostfix.Put(xtrReader.Value);
                                        break;

                                    case "GetStatusCommand":
                                        newStatus.GetStatusCommand.Put(xtrReader.Value);
                                        break;

                                }

                            }

                            // Collects the Message children of this Command. The loop reads past
                            // the Command's start tag and stops at the first node not named
                            // Message, normally the Command's end tag, which it consumes. The
                            // outer loop's next Read then moves to the following sibling. The
                            // layout assumed is a Command start tag, its Message elements, then a
                            // Command end tag.
                            while (xtrReader.Read() && (xtrReader.Name == MESSAGE))
                            {

                                // Same defaults as in the notification reader.
                                newMsg = new MsgSettings();
                                newMsg.ErrLevel = 0;
                                newMsg.ErrMsgSearch = 1;
                                newMsg.ErrNum = 0;
                                newMsg.ErrPrinterMsg = null;

                                for (int i = 0; i < xtrReader.AttributeCount; i++)
                                {

                                    xtrReader.MoveToAttribute(i);
                                    xtrReader.Value.Trim();

                                    // Only ErrNo, MsgSearch and PrinterMsg are read here. A Level
                                    // attribute on a status message is ignored, so ErrLevel stays
                                    // 0.
                                    switch (xtrReader.Name)
                                    {

                                        case "ErrNo":
                                            newMsg.ErrNum = UInt16.Parse(xtrReader.Value);
                                            break;

                                        case "MsgSearch":
                                            newMsg.ErrMsgSearch = Byte.Parse(xtrReader.Value);
                                            break;

                                        case "PrinterMsg":
                                            newMsg.ErrPrinterMsg = xtrReader.Value;
                                            break;

                                    }

                                }

                                // Attached to the current Command, in file order.
                                newStatus.msgSettings.Add(newMsg);
                            }

                            // A Command is added even if it carried no recognised attributes or
                            // messages.
                            statusMsgs.Add(newStatus);
                        }

                    }

                }

                // Same whole-list check as for notifications: an empty list after the search means
                // the set or its Command elements were not found.
                if (statusMsgs.Count == 0)
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  Can't find " + section + " element.");
                }

            }
        }

        /// <summary>
        /// Validates the XML file to make sure it exists and that it matches the expected format.
        /// </summary>
        /// <param name="fileName">The target file name.</param>
        /// <param name="section">The target printer.</param>
        /// <param name="xtrReader">The XMLtextReader to use for validation.</param>
        internal static void ValidateXML(string fileName, string section, ref XmlTextReader xtrReader)
        {
            // A missing file is reported as a configuration error naming the path. This happens
            // before any reader is created, so the caller's reader stays null.
            if (!System.IO.File.Exists(fileName))
            {
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  Can't find " + fileName + ".");
            }

            // Assigned through the ref parameter before the checks below, so ParseXML can close it
            // even when a check throws.
            xtrReader = new XmlTextReader(fileName);
            // Significant handling drops indentation-only whitespace nodes. Each Read in the
            // section readers therefore lands on the next element, end tag or text rather than on
            // layout whitespace.
            xtrReader.WhitespaceHandling = WhitespaceHandling.Significant;

            // The reader starts before the first node, so FindSection reads forward until it
            // reaches the LinePrinterConfig start tag.
            if (FindSection(LINEPRINTERCONFIG, XmlNodeType.Element, ref xtrReader))
            {
                // The node right after the root start tag must be text containing the version
                // marker. If the file ends here, Read returns false and no version check is made.
                if (xtrReader.Read())
                {
                    xtrReader.Value.Trim();

                    // This is a substring test: the text only has to contain "FormatVersion =
                    // 1.0", so surrounding spaces or other words around it still pass. An element
                    // or end tag directly after the root start tag fails the check.
                    if ((xtrReader.NodeType != XmlNodeType.Text) || (xtrReader.Value.IndexOf(FORMATVERSION) < 0))
                    {
                        throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  Can't find FormatVersion = 1.0 text.");
                    }
                }
            }
            else
            {
                // Without the root element the file is rejected. The reader is left at end of file
                // and is closed by ParseXML's catch block.
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  Can't find LinePrinterConfig element.");
            }
        }

        /// <summary>
        /// Traverses the Xml file to extract printer setting data.
        /// </summary>
        /// <param name="section">The target printer.</param>
        /// <param name="prnSet">The printerSettings object filled in by the data parse.</param>
        /// <param name="xtrReader">The XML reader to use for reading from the file.</param>
        internal static void GetPrinterSettings(string section, ref PrinterSettings prnSet, ref XmlTextReader xtrReader)
        {
            // Unlike the other section readers, this one treats every problem as fatal, including
            // an empty printer name.
            string errStr = null;

            if ((section != null) && (section.Length > 0))
            {

                // Searched forward from the version text left by ValidateXML, so Printers has to
                // follow it.
                if (FindSection(PRINTERS, XmlNodeType.Element, ref xtrReader))
                {
                    // Defaults applied once Printers is found and before the printer's attributes
                    // are read, so attributes with non-empty values override them. Example: a
                    // printer element without a CrLfSeq attribute keeps "0x0D,0x0A".
                    prnSet.CrLfSeq.Put("0x0D,0x0A");
                    prnSet.FormFeedSeq.Put("12,13,10");
                    prnSet.PrintableLines.Put("0");
                    prnSet.Unicode.Put("N");                   

                    // Finds the first element named after the printer anywhere after the Printers
                    // start tag; the search does not stop at the end of Printers.
                    if (FindSection(section, XmlNodeType.Element, ref xtrReader))
                    {

                        // A printer element without attributes is accepted and keeps only the
                        // defaults set above.
                        if (xtrReader.HasAttributes)
                        {

                            for (int i = 0; i < xtrReader.AttributeCount; i++)
                            {

                                xtrReader.MoveToAttribute(i);
                                // Empty values are skipped, so for example Unicode="" keeps the
                                // default "N".
                                if (xtrReader.Value.Length != 0)
                                {
                                    xtrReader.Value.Trim();
                                    // Matching is by exact, case-sensitive attribute name;
                                    // unrecognised attributes are ignored.
                                    switch (xtrReader.Name)
                                    {

                                        case "BoldOnSeq":
                                            prnSet.BoldOnSeq.Put(xtrReader.Value);
                                            break;

                                        case "BoldOffSeq":
                                            prnSet.BoldOffSeq.Put(xtrReader.Value);
                                            break;

                                        case "CompressFontSeq":
                                            prnSet.CompressFontSeq.Put(xtrReader.Value);
                                            break;

                                        case "CrLfSeq":
                                            prnSet.CrLfSeq.Put(xtrReader.Value);
                                            break;

                                        case "DoubleWideFontSeq":
                                            prnSet.DoubleWideFontSeq.Put(xtrReader.Value);
                                            break;

                                        // EntryName names the element that GetPortSettings later
                                        // looks for under PrinterPorts.
                                        case "EntryName":
                                            prnSet.EntryName.Put(xtrReader.Value);
                                            break;

                                        // ParseXML uses FileName to decide whether port settings
                                        // are required: they are required only when this value is
                                        // empty.
                                        case "FileName":
                                            prnSet.FileName.Put(xtrReader.Value);
                                            break;

                                        case "FormFeedSeq":
                                            prnSet.FormFeedSeq.Put(xtrReader.Value);
                                            break;

                                        case "GraphCompressedLinePrefix":
                                            prnSet.GraphCompressedLinePrefix.Put(xtrReader.Value);
                                            break;

                                        case "GraphNoncompressedLinePrefix":
                                            prnSet.GraphNoncompressedLinePrefix.Put(xtrReader.Value);
                                            break;

                                        case "GraphEmptyLinesPrefix":
                                            prnSet.GraphEmptyLinesPrefix.Put(xtrReader.Value);
                                            break;

                                        case "GraphCharHeight":
                                            prnSet.GraphCharHeight.Put(xtrReader.Value);
                                            break;

                                        case "GraphCharWidth":
                                            prnSet.GraphCharWidth.Put(xtrReader.Value);
                                            break;

                                        case "GraphModeExitSeq":
                                            prnSet.GraphModeExitSeq.Put(xtrReader.Value);
                                            break;

                                        case "GraphModeInitSeq":
                                            prnSet.GraphModeInitSeq.Put(xtrReader.Value);
                                            break;

                                        case "GraphNumPins":
                                            prnSet.GraphNumPins.Put(xtrReader.Value);
                                            break;

                                        case "GraphPostfixSeq":
                                            prnSet.GraphPostfixSeq.Put(xtrReader.Value);
                                            break;

                                        case "GraphPrefixSeq":
                                            prnSet.GraphPrefixSeq.Put(xtrReader.Value);
                                            break;

                                        case "GraphXDots":
                                            prnSet.GraphXDots.Put(xtrReader.Value);
                                            break;

                                        case "InitSeq":
                                            prnSet.InitSeq.Put(xtrReader.Value);
                                            break;

                                        case "ItalicOffSeq":
                                            prnSet.ItalicOffSeq.Put(xtrReader.Value);
                                            break;

                                        case "ItalicOnSeq":
                                            prnSet.ItalicOnSeq.Put(xtrReader.Value);
                                            break;

                                        case "NormalFontSeq":
                                            prnSet.NormalFontSeq.Put(xtrReader.Value);
                                            break;

                                        // Notification names the set that GetPrinterNotifications
                                        // reads under Notifications.
                                        case "Notification":
                                            prnSet.Notification.Put(xtrReader.Value);
                                            break;

                                        case "PrintableLines":
                                            prnSet.PrintableLines.Put(xtrReader.Value);
                                            break;

                                        case "StrikeOutOffSeq":
                                            prnSet.StrikeOutOffSeq.Put(xtrReader.Value);
                                            break;

                                        case "StrikeOutOnSeq":
                                            prnSet.StrikeOutOnSeq.Put(xtrReader.Value);
                                            break;

                                        case "UnderlineOnSeq":
                                            prnSet.UnderlineOnSeq.Put(xtrReader.Value);
                                            break;

                                        case "UnderlineOffSeq":
                                            prnSet.UnderlineOffSeq.Put(xtrReader.Value);
                                            break;

                                        case "Unicode":
                                            prnSet.Unicode.Put(xtrReader.Value);
                                            break;

                                        case "StartupChars":
                                            prnSet.StartupChars.Put(xtrReader.Value);
                                            break;

                                        case "StartupCharsRepeat":
                                            prnSet.StartupCharsRepeat.Put(xtrReader.Value);
                                            break;

                                        case "StartupDelay":
                                            prnSet.StartupDelay.Put(xtrReader.Value);
                                            break;

                                        case "ShutdownChars":
                                            prnSet.ShutdownChars.Put(xtrReader.Value);
                                            break;

                                        case "ShutdownCharsRepeat":
                                            prnSet.ShutdownCharsRepeat.Put(xtrReader.Value);
                                            break;

                                        case "ShutdownDelay":
                                            prnSet.ShutdownDelay.Put(xtrReader.Value);
                                            break;

                                        case "ConfigInit":
                                            prnSet.ConfigInit.Put(xtrReader.Value);
                                            break;

                                        case "ConfigInitDelay":
                                            prnSet.ConfigInitDelay.Put(xtrReader.Value);
                                            break;

                                        case "ConfigPrefix":
                                            prnSet.ConfigPrefix.Put(xtrReader.Value);
                                            break;

                                        case "ConfigCommand":
                                            prnSet.ConfigCommand.Put(xtrReader.Value);
                                            break;

                                        case "ConfigPostfix":
                                            prnSet.ConfigPostfix.Put(xtrReader.Value);
                                            break;

                                        // The attribute name differs from the field:
                                        // ConfigCommandDelay fills ConfigCmdDelay.
                                        case "ConfigCommandDelay":
                                            prnSet.ConfigCmdDelay.Put(xtrReader.Value);
                                            break;

                                        // StatusSettings fills Statuses, which names the Command
                                        // set that GetPrinterStatusSettings reads under
                                        // GetStatusSettings.
                                        case "StatusSettings":
                                            prnSet.Statuses.Put(xtrReader.Value);
                                            break;

                                    }

                                }

                            }

                        }
                    }
                    else
                    {
                        // A missing printer element leaves the reader at end of file, after the
                        // whole remaining document has been scanned.
                        errStr = "Issue found looking for " + section + " element.";
                    }
                }
                else
                {
                    errStr = "Issue found looking for Printers element.";
                }
            }
            else
            {
                errStr = "Issue found with empty or null printer identifier.";
            }

            // All three cases produce the same error type and code, differing only in the text
            // after the common prefix.
            if (errStr != null)
            {
                throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.CommunicationEngine, "UNKNOWN", "Missing or bad XML file.  " + errStr);
            }

        }

        /// <summary>
        /// Finds a specified section within the XML file.
        /// </summary>
        /// <param name="section">The target printer.</param>
        /// <param name="type">The type of XMl node.</param>
        /// <param name="xtrReader">The XML reader to use for reading from the file.</param>
        /// <returns>Section indicator. True found, false not found.</returns>
        internal static bool FindSection(string section, XmlNodeType type, ref XmlTextReader xtrReader)
        {
            // Returns true if a matching node is reached, and false at end of file or for an empty
            // name. On false after a search, the reader has consumed the rest of the file.
            bool retVal = true;

            if ((section != null) && (section.Length > 0))
            {

                // Tests the current node before reading, so a reader already on a matching node
                // stays in place and true is returned. Name and node type must both match, and the
                // name comparison is case-sensitive. An end tag with the same name is therefore
                // passed over when type is Element. The search covers any depth, not only children
                // of the current element.
                while ((xtrReader.Name != section) || (xtrReader.NodeType != type))
                {
                    // Read returns false at end of file, which ends the search.
                    if (!(xtrReader.Read()))
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            else
            {
                // An empty or null name never matches and does not move the reader.
                retVal = false;
            }

            return retVal;

        }

        /// <summary>
        /// Gets list of printers defined in the target XML file.
        /// </summary>
        /// <param name="FileName">The specified file name.</param>
        /// <returns>A pair-wise array of printer names and their display names.  If one is not defined, then the actual printer name is used.</returns>
        internal static string[,] EnumeratePrinters(string FileName)
        {
            // Stays null when Printers has no child elements, and that null is what the caller
            // receives.
            string[,] DisplayNames = null;
            // Kept outside the try so the catch block can close it.
            XmlTextReader xtrReader = null;

            try
            {

                if (!System.IO.File.Exists(FileName))
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.EnumeratePrinters, "EnumeratePrinters", "Missing or bad XML file.");
                }

                // This reader keeps the default whitespace handling. The loops below only act on
                // element and end-element nodes, so whitespace nodes are passed over by them.
                xtrReader = new XmlTextReader(FileName);

                // Reads until the LinePrinterConfig start tag. If the loop ends without the break,
                // the reader is at end of file and the check below throws.
                while (xtrReader.Read())
                {
                    if ((xtrReader.NodeType == XmlNodeType.Element) && (xtrReader.Name == LINEPRINTERCONFIG))
                    {
                        break;
                    }
                }

                if (xtrReader.EOF)
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.EnumeratePrinters, "EnumeratePrinters", "Missing or bad XML file.");
                }

                // Scans forward to the Printers start tag at any depth; the empty statement is the
                // loop body.
                while (xtrReader.Read() &&
                   (!((xtrReader.NodeType == XmlNodeType.Element) &&
                       (xtrReader.Name == PRINTERS)))) ;

                if (xtrReader.EOF)
                {
                    throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.EnumeratePrinters, "EnumeratePrinters", "Missing or bad XML file.");
                }

                // Number of printer elements stored so far, which also becomes the number of rows
                // in the result.
                int index = 0;
                // Fixed working buffer of 100 name pairs; column 0 holds the element name and
                // column 1 the display name.
                string[,] storedDisplayNames = new string[100, 2];
                storedDisplayNames.Initialize();

                // Reads until the end tag of Printers. Every start tag in between counts as a
                // printer, so an element nested inside a printer element would be listed as well.
                while (xtrReader.Read() && !((xtrReader.NodeType == XmlNodeType.EndElement) && (xtrReader.Name == PRINTERS)))
                {
                    if (xtrReader.NodeType == XmlNodeType.Element)
                    {
                        // A 101st printer element would exceed the buffer's 100 rows, so it throws
                        // instead.
                        if (index >= storedDisplayNames.GetLength(0))
                        {
                            throw new CommunicationEngineException(CommunicationEngineException.ErrorTypes.CONFIG_ERROR, CommunicationEngineException.ERROR_INVALIDXML, CommunicationEngine.MethodIdentification.EnumeratePrinters, "EnumeratePrinters", "Missing or bad XML file. To many printers.");
                        }
                        storedDisplayNames[index, 0] = xtrReader.Name;
                        // When DisplayName exists, MoveToAttribute returns true and positions the
                        // reader on it; the following Read continues from there.
                        if (xtrReader.MoveToAttribute("DisplayName"))
                        {
                            storedDisplayNames[index, 1] = xtrReader.Value;
                        }
                        else
                        {
                            // Without DisplayName the element name doubles as the display name.
                            // Example: <Printers><A DisplayName="Main"/><B/></Printers> gives the
                            // rows {"A","Main"} and {"B","B"}.
                            storedDisplayNames[index, 1] = xtrReader.Name;
                        }
                        index++;
                    }
                }

                // Closed here on the normal path before the result is built.
                xtrReader.Close();

                // Copies the filled rows into an array sized exactly to the printer count, so
                // GetLength(0) on the result gives the number of printers.
                if (index > 0)
                {
                    DisplayNames = new string[index, 2];

                    for (int i = 0; i < index; i++)
                    {
                        DisplayNames[i, 0] = storedDisplayNames[i, 0];
                        DisplayNames[i, 1] = storedDisplayNames[i, 1];
                    }
                }

                return DisplayNames;
            }
            catch (Exception e)
            {
                // Closes the reader on any failure. Exceptions are passed on without being
                // wrapped, so an XmlException reaches the caller as is, unlike in ParseXML.
                if (xtrReader != null)
                {
                    xtrReader.Close();
                }

                throw e;
            }

        }

    }
}
