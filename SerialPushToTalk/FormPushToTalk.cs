/*
 * Keeps a push-to-talk key in step with a serial accessory while the device sits in a charging
 * dock, using OpenNETCF serial ports and the Windows CE ShowWindow call. The constructor reads
 * settings, tries to open the configured port once and starts a below-normal-priority thread that
 * polls every 2 s. The device counts as docked only while its battery reports Charging. When
 * docked, the port is built on the UI thread; when undocked, it is shut and the watch file
 * removed. Port data or DSR changes press or release the key, toggle the watch file and update the
 * status labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using OpenNETCF.IO.Serial;
using System.Threading;
using System.Reflection;
using SerialPushToTalk;
using SerialPushToTalk.Native.API;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Configuration;
using System.IO.Ports;


namespace SerialPushToTalk
{
	public class FormPushToTalk : System.Windows.Forms.Form
	{
        /// <summary>
        /// Handshake between the monitor thread and InitalisePortAndMonitor, which sets it on each
        /// normal way out so a thread waiting for port setup can go on.
        /// </summary>
        private static AutoResetEvent autoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by the monitor thread once its loop ends; the Quit handler waits on it before
        /// exiting.
        /// </summary>
        private static AutoResetEvent autoEventOnExit = new AutoResetEvent(false);
        private const int SW_MINIMIZED = 6;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemQuit;
		private System.Windows.Forms.MenuItem menuItemMinimise;
		private System.Windows.Forms.MenuItem menuItemStop;
        private System.Windows.Forms.MenuItem menuItemTestMode;
		private System.Windows.Forms.MenuItem menuItemMinimiseAndTestKeys;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button buttonClear;
		private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button buttonMonitor;
        private System.Windows.Forms.ComboBox comboBoxPorts;
        private System.Windows.Forms.Label labelDockStatus;
		private System.Windows.Forms.Label lblStatusHeading;
        private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label labelPptTalkStatus;
        private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelVersion;
        private NotifyIcon notifyIcon;
        private Port port;
        private System.Windows.Forms.Timer timerForMinimise;
        private BatteryLife battLife = new BatteryLife();
        private AppSettingsReader appSettingsReader;
        private BasicPortSettings bps;
        private int toggleDelayInMilliSeconds = 0;
        /// <summary>
        /// Pause between the two existence checks of the push-to-talk port; the constructor's 2000
        /// ms stays unless the settings supply a value.
        /// </summary>
        private int delayToOpenPttPortInMilliSeconds = 0;
        public delegate void AddListItem(String myString, DisplayLogLevel level);
        /// <summary>
        /// Lets AddToList re-enter itself on the UI thread through Invoke when a worker or port
        /// thread calls it.
        /// </summary>
        public AddListItem myDelegate;
        public delegate void SendKeysToOs(bool State);
        /// <summary>
        /// Used the same way by SendKeyToOs, so key presses are always sent from the UI thread.
        /// </summary>
        public SendKeysToOs mySendKeyDelegate;
        /// <summary>
        /// Loop condition for PortStateMonitor; cleared by Quit and set again after a failed port
        /// open.
        /// </summary>
        private bool KeepPortMonitorGoing = true;
        private string pushToTalkPort;
        private string dockingPort;
        private enum PortState { Open, Closed, IsNull, Errored, ReadyForShutDown };
        private PortState portState;
        private ThreadStart threadStarterForPortMonitoring = null;
        private Thread threadForPortMonitoring = null;
        /// <summary>
        /// Text staged by any thread and copied into labelDockStatus by UpdateDockScreenStatus,
        /// which runs on the UI thread through Invoke.
        /// </summary>
        private string dockScreenStatus;
        /// <summary>
        /// Text staged the same way for labelPptTalkStatus: "TALK", "LISTEN" or "N/A".
        /// </summary>
        private string pttScreenStatus;
        private bool minimiseOnStart = false;
        private string watchFileLocation = String.Empty;
        private String watchFileName = String.Empty;
        /// <summary>
        /// Built in ReadSettings from the location and name; the file exists while the talk state
        /// is on and is deleted when it goes off or the unit leaves the dock.
        /// </summary>
        private string watchFileFullPath = String.Empty;
        /// <summary>
        /// When true, DSR changes also send key presses; "+PTT" data always sends them, whatever
        /// this is.
        /// </summary>
        private bool sendKeysToOs = false;
        /// <summary>
        /// Only DEBUG, INFO, WARN and ERROR have cases in AddToList, so entries at FATAL or OFF are
        /// never shown.
        /// </summary>
        public enum DisplayLogLevel { DEBUG, INFO, WARN, ERROR, FATAL, OFF };
        /// <summary>
        /// Windows CE entry point used by Minimize to minimise the form's window.
        /// </summary>
        [DllImport("coredll.dll")]
        private extern static int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// Standard designer disposal: the component container is released only on an explicit
        /// Dispose, never from the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPushToTalk));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemStop = new System.Windows.Forms.MenuItem();
            this.menuItemTestMode = new System.Windows.Forms.MenuItem();
            this.menuItemMinimise = new System.Windows.Forms.MenuItem();
            this.menuItemMinimiseAndTestKeys = new System.Windows.Forms.MenuItem();
            this.menuItemQuit = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelPptTalkStatus = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelDockStatus = new System.Windows.Forms.Label();
            this.lblStatusHeading = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.buttonClear = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.buttonMonitor = new System.Windows.Forms.Button();
            this.comboBoxPorts = new System.Windows.Forms.ComboBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemStop);
            this.menuItem1.MenuItems.Add(this.menuItemTestMode);
            this.menuItem1.MenuItems.Add(this.menuItemMinimise);
            this.menuItem1.MenuItems.Add(this.menuItemMinimiseAndTestKeys);
            this.menuItem1.MenuItems.Add(this.menuItemQuit);
            this.menuItem1.Text = "File";
            // 
            // menuItemStop
            // 
            this.menuItemStop.Text = "Stop Monitoring";
            this.menuItemStop.Click += new System.EventHandler(this.menuItemStop_Click);
            // 
            // menuItemTestMode
            // 
            this.menuItemTestMode.Text = "Test Mode";
            this.menuItemTestMode.Click += new System.EventHandler(this.menuItemTestMode_Click);
            // 
            // menuItemMinimise
            // 
            this.menuItemMinimise.Text = "Minimise";
            this.menuItemMinimise.Click += new System.EventHandler(this.menuItemMinimise_Click);
            // 
            // menuItemMinimiseAndTestKeys
            // 
            this.menuItemMinimiseAndTestKeys.Text = "Minimise and Test Keys";
            this.menuItemMinimiseAndTestKeys.Click += new System.EventHandler(this.menuItemMinimiseAndTestKeys_Click);
            // 
            // menuItemQuit
            // 
            this.menuItemQuit.Text = "Quit";
            this.menuItemQuit.Click += new System.EventHandler(this.menuItemQuit_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(480, 533);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.labelVersion);
            this.tabPage1.Controls.Add(this.labelPptTalkStatus);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.pictureBox2);
            this.tabPage1.Controls.Add(this.labelDockStatus);
            this.tabPage1.Controls.Add(this.lblStatusHeading);
            this.tabPage1.Location = new System.Drawing.Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(480, 482);
            this.tabPage1.Text = "Monitor";
            // 
            // labelVersion
            // 
            this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular);
            this.labelVersion.Location = new System.Drawing.Point(80, 442);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(376, 40);
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelPptTalkStatus
            // 
            this.labelPptTalkStatus.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.labelPptTalkStatus.Location = new System.Drawing.Point(156, 367);
            this.labelPptTalkStatus.Name = "labelPptTalkStatus";
            this.labelPptTalkStatus.Size = new System.Drawing.Size(300, 166);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 373);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 72);
            this.label2.Text = "PPT Status";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(53, 16);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(381, 80);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // labelDockStatus
            // 
            this.labelDockStatus.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.labelDockStatus.Location = new System.Drawing.Point(156, 126);
            this.labelDockStatus.Name = "labelDockStatus";
            this.labelDockStatus.Size = new System.Drawing.Size(300, 208);
            this.labelDockStatus.Text = "Starting up...";
            // 
            // lblStatusHeading
            // 
            this.lblStatusHeading.Location = new System.Drawing.Point(20, 145);
            this.lblStatusHeading.Name = "lblStatusHeading";
            this.lblStatusHeading.Size = new System.Drawing.Size(104, 91);
            this.lblStatusHeading.Text = "Dock Status";
            this.lblStatusHeading.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.buttonClear);
            this.tabPage2.Controls.Add(this.listBox1);
            this.tabPage2.Controls.Add(this.buttonMonitor);
            this.tabPage2.Controls.Add(this.comboBoxPorts);
            this.tabPage2.Location = new System.Drawing.Point(0, 0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(472, 487);
            this.tabPage2.Text = "Mesgs";
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(332, 455);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(144, 36);
            this.buttonClear.TabIndex = 14;
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(5, 16);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(466, 437);
            this.listBox1.TabIndex = 13;
            // 
            // buttonMonitor
            // 
            this.buttonMonitor.Location = new System.Drawing.Point(327, 19);
            this.buttonMonitor.Name = "buttonMonitor";
            this.buttonMonitor.Size = new System.Drawing.Size(144, 52);
            this.buttonMonitor.TabIndex = 12;
            this.buttonMonitor.Text = "Monitor";
            this.buttonMonitor.Visible = false;
            this.buttonMonitor.Click += new System.EventHandler(this.buttonMonitor_Click);
            // 
            // comboBoxPorts
            // 
            this.comboBoxPorts.Location = new System.Drawing.Point(0, 19);
            this.comboBoxPorts.Name = "comboBoxPorts";
            this.comboBoxPorts.Size = new System.Drawing.Size(308, 41);
            this.comboBoxPorts.TabIndex = 11;
            this.comboBoxPorts.Visible = false;
            // 
            // FormPushToTalk
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Controls.Add(this.tabControl1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormPushToTalk";
            this.Text = "Push To Talk";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion
		
        /// <summary>
        /// Finalizer hides and disposes the tray icon; if MakeIcon failed before creating it,
        /// notifyIcon is null here.
        /// </summary>
        ~FormPushToTalk ()
		{
			notifyIcon.Visible = false;
			notifyIcon.Dispose();
		}
		
		public FormPushToTalk()
		{			
			InitializeComponent();
            // The forced handle also lets ReadSettings and the port setup call Invoke on labels
            // while still inside the constructor.
            CreateHandle(); // IsUnitDocked's Invoke below needs the handle now

            if (Program.ThisDevice == Program.Device.CN51)
            {
                // On this device model the tab control is docked to the left edge instead of
                // keeping its designer placement.
                tabControl1.Dock = DockStyle.Left;
            }
       
            // Primes the battery reading before the first docking check.
            battLife.UpdateBatteryLife();
            portState = PortState.Closed;
            MakeIcon();
            AddPortsToComboBox(GetAvailablePorts());
            appSettingsReader = new AppSettingsReader();
            // Both delegates must exist before StartPortStateMonitor runs, because the monitor
            // thread's first AddToList call goes through myDelegate.
            myDelegate = new AddListItem(AddToList);
            mySendKeyDelegate = new SendKeysToOs(SendKeyToOs);       
            this.toggleDelayInMilliSeconds   = 100;
            this.delayToOpenPttPortInMilliSeconds = 2000;
            
            // On taller screens the list, tab control and Clear button are stretched by 1.5;
            // Convert.ToInt32 rounds half to even, so a list height of 437 becomes 656 and a
            // button Y of 455 becomes 682.
            if (Screen.PrimaryScreen.Bounds.Height > 640)
            {
                listBox1.Height = Convert.ToInt32(listBox1.Height * 1.5);
                tabControl1.Height = Convert.ToInt32(tabControl1.Height*1.5);
                buttonClear.Location = new Point(buttonClear.Location.X,Convert.ToInt32(buttonClear.Location.Y*1.5));
            }

            //Read the settings
            ReadSettings();
            // Settings must already be read, because this first attempt needs the port name and
            // the open delay; it runs on the UI thread and can block it for that delay.
            InitalisePortAndMonitor();
            // Started after the first attempt; from here on the worker retries every 2 s while
            // docked and without a port.
            StartPortStateMonitor();
            if (!string.IsNullOrEmpty(pushToTalkPort))
            {
                // A configured port fixes the choice, so the manual port picker and Monitor button
                // are disabled.
                comboBoxPorts.Enabled = false;
                buttonMonitor.Enabled = false;
            }

            if (minimiseOnStart)
            {
                // Minimising is deferred by a timer so it happens after the form has been shown.
                MinimiseOnStart();
            }
            
		        
        }

        /// <summary>
        /// Resets the loop flag and creates the thread only once; if a monitor thread object
        /// already exists, nothing new is started.
        /// </summary>
        private void StartPortStateMonitor()
        {
            KeepPortMonitorGoing = true;


            if (this.threadStarterForPortMonitoring == null)
            {
                threadStarterForPortMonitoring = new ThreadStart(PortStateMonitor);
            }

            if (this.threadForPortMonitoring == null)
            {
               
                threadForPortMonitoring = new Thread(threadStarterForPortMonitoring);
                threadForPortMonitoring.Priority = ThreadPriority.BelowNormal;
                threadForPortMonitoring.Start();
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each 2 s pass checks docking: undocked removes the watch
        /// file, shows "N/A" and closes the port; docked asks the UI thread to build the port when
        /// none is held. Exceptions in a pass are shown and logged, and the loop continues. With no
        /// port configured it only logs an error and returns without setting autoEventOnExit, so
        /// Quit then waits its full 5 s.
        /// </summary>
        private void PortStateMonitor()
        {
            if (!string.IsNullOrEmpty(pushToTalkPort))
            {
                Helpers.LogInfo(string.Format("PPT port to monitor is {0}", pushToTalkPort));
                Helpers.LogInfo("PortStateMonitor is running");
                AddToList(string.Format("PPT port to monitor is {0}", pushToTalkPort), FormPushToTalk.DisplayLogLevel.INFO);
                AddToList("PortStateMonitor is running", FormPushToTalk.DisplayLogLevel.INFO);
                while (KeepPortMonitorGoing)
                {
                    try
                    {
                        bool unitIsDocked = IsUnitDocked();

                        if (!unitIsDocked)
                        {
                            NotifyRemovedFromCradle();
                            Helpers.LogDebug(string.Format("PortStateMonitor - docked {0}", unitIsDocked));
                            UpdateWatchFile(false);
                            pttScreenStatus = "N/A";
                            // Dropping the port here makes the next docked pass build a fresh one.
                            ShutdownPort();
                            labelPptTalkStatus.Invoke(new MethodInvoker(UpdatePttScreenStatus)); 
                        }
                        else if (unitIsDocked)
                        {

                            NotifyAddedToCradle();
                            Helpers.LogDebug(string.Format("PortStateMonitor - docked {0}", unitIsDocked));

                            if (this.port == null)
                            {
                                Helpers.LogInfo("PortStateMonitor - port is null, a new one will be created");
                                // Invoke runs InitalisePortAndMonitor to completion on the UI
                                // thread before returning, and that method sets autoEvent on its
                                // normal paths, so the following wait normally returns at once.
                                this.Invoke(new MethodInvoker(InitalisePortAndMonitor));
                                AddToList("Waiting for InitalisePortAndMonitor", FormPushToTalk.DisplayLogLevel.DEBUG);
                                Helpers.LogDebug("autoEvent.WaitOne() in Main Thread");
                                autoEvent.WaitOne();
                                AddToList("Wait Done...", FormPushToTalk.DisplayLogLevel.DEBUG);
                            }
                            else
                            {
                                Helpers.LogDebug("PortStateMonitor - PTT com Port is already open");
                            }
                        }
                        else if (this.port.IsOpen)
                        {
                            portState = PortState.Open;
                        }
                        else if (portState == PortState.ReadyForShutDown)
                        {
                            KeepPortMonitorGoing = false;
                        }
                    }
                    catch (Exception e)
                    {
                        AddToList(e.Message, FormPushToTalk.DisplayLogLevel.ERROR);
                        Helpers.LogError("PortStateMonitor", e);
                    }

                    // Fixed poll interval; a Quit request is noticed only at the end of the
                    // current pass and sleep.
                    Thread.Sleep(2000);

                }

                Helpers.LogDebug("Port monitoring has stopped - application will soon exit");
                Helpers.LogDebug("autoEventOnExit.Set()");
                autoEventOnExit.Set();
            }
            else
            {
                Helpers.LogError(" preferredPort is null or empty", new Exception());
            }
        }
        #region Port Management


        /// <summary>
        /// Called from the worker or the UI thread; the battery refresh is always run on the UI
        /// thread, then the status is read here. Only Charging counts as docked, so any other
        /// charge status reads as undocked.
        /// </summary>
        private bool IsUnitDocked()
        {
            
            this.Invoke(new ThreadStart(delegate
            {
                battLife.UpdateBatteryLife();
            }));


            if (battLife.PowerStatus.BatteryChargeStatus == BatteryChargeStatus.Charging)
            {
                return true;
            }

            return false;
        }
     

        private bool ComPortExists(string comPort) 
        {
            // Port names come from System.IO.Ports on every call, so a port that appears after
            // startup is found.
            string[] ports = GetAvailablePorts();
           
            Helpers.LogInfo(string.Format(" Ports available {0}. Searching for {1} in ComPortExists", string.Join(",", ports), comPort));

            foreach (string port in ports)
            {
                // The names are compared without a trailing colon, so "COM1:" matches a reported
                // "COM1" and "COM10:" does not. With no port configured, none matches.
                if (comPort != null && comPort.TrimEnd(':') == port.TrimEnd(':'))
                {
                    Helpers.LogDebug(string.Format(" Port {0} exists", comPort));
                    return true;
                }
            }

            Helpers.LogDebug(string.Format(" Port {0} does not exist", comPort));
            return false;

        }


        /// <summary>
        /// Reads the settings in order; an exception from any read or from creating the directory
        /// stops the rest, so later fields keep their defaults, and the error is only logged.
        /// </summary>
        private void ReadSettings()
        {

            try
            {
                //Read settings
                pushToTalkPort = (string)appSettingsReader.GetValue("PTTPort", typeof(string));
                dockingPort = (string)appSettingsReader.GetValue("DockingPort", typeof(string));
                minimiseOnStart = (bool)appSettingsReader.GetValue("MinimiseOnStart", typeof(bool));
                this.Text = (string)appSettingsReader.GetValue("ApplicationTitle", typeof(string));
                watchFileLocation = (string)appSettingsReader.GetValue("WatchFileLocation", typeof(string));
                watchFileName = (string)appSettingsReader.GetValue("WatchFileName", typeof(string));
                sendKeysToOs = (bool)appSettingsReader.GetValue("SendKeysToOs", typeof(bool));
                labelVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                Object result;

                // A missing watch folder is reported on the dock label, then created so the watch
                // file can be written later.
                if (!Directory.Exists(watchFileLocation))
                {
                    dockScreenStatus = watchFileLocation + " does not exist";
                    Helpers.LogDebug(watchFileLocation + " does not exist!");
                    labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus)); 
                    Directory.CreateDirectory(watchFileLocation);
                }
                
                watchFileFullPath = Path.Combine(watchFileLocation, watchFileName);
                                
                // A null result leaves the constructor default in place; otherwise the value is
                // converted to int.
                result = appSettingsReader.GetValue("ToggleDelayInMilliSeconds", typeof(int));
                if (result != null)
                {
                    this.toggleDelayInMilliSeconds = Convert.ToInt32(result);
                }

                result = appSettingsReader.GetValue("DelayToOpenPttPortInMilliSeconds", typeof(int));
                if (result != null)
                {
                    this.delayToOpenPttPortInMilliSeconds = Convert.ToInt32(result);
                }
            }
            catch (Exception e)
            {
                Helpers.LogError("Error reading values or creating a directory", e);
            }

            }

        /// <summary>
        /// Runs on the UI thread, from the constructor, the Monitor button or the worker through
        /// Invoke. Undocked or a missing port ends at once; otherwise it waits the configured
        /// delay, checks again and builds the port only when a name is configured, no port is held
        /// and the port still exists.
        /// </summary>
        private void InitalisePortAndMonitor()
        {
            bool unitIsDocked = IsUnitDocked();

            if (!unitIsDocked)
            {
                NotifyRemovedFromCradle();
                Helpers.LogDebug("autoEvent.set() in InitalisePortAndMonitor () TOC ");
                autoEvent.Set();
            }
            else
            {

                Helpers.LogDebug("Checking for COM port in InitalisePortAndMonitor");
                bool pptPortExists = ComPortExists(pushToTalkPort);
                if (!pptPortExists)
                {
                    Helpers.LogInfo(string.Format("PPT Com {0} did not exist on first check. Will return from InitalisePortAndMonitor and try again shortly", pushToTalkPort));
                    AddToList(string.Format("PPT Com {0} did not exist on first check.", pushToTalkPort), FormPushToTalk.DisplayLogLevel.INFO);
                    Helpers.LogDebug("autoEvent.set() in InitalisePortAndMonitor () TOC after first PTT check");
                    autoEvent.Set();
                }
                else
                {
                    Helpers.LogDebug(string.Format("Sleeping for {0} milliSeconds in InitalisePortAndMonitor. PTT com port {1} was found", this.delayToOpenPttPortInMilliSeconds, pushToTalkPort));
                    // Blocks the UI thread for the whole delay, for example 2000 ms, before the
                    // second existence check.
                    Thread.Sleep(this.delayToOpenPttPortInMilliSeconds);

                    //make sure the PTT port exists                    
                    Helpers.LogDebug("Checking for PTT COM port again in InitalisePortAndMonitor");
                    pptPortExists = ComPortExists(pushToTalkPort);

                    Helpers.LogDebug(string.Format(" In InitalisePortAndMonitor -> port is null : {0}. PPT port exists : {1}",this.port == null, pptPortExists));
                    Helpers.LogDebug(string.Format(" if (!string.IsNullOrEmpty(pushToTalkPort) && this.port == null && pptPortExists)" ));
                    if (!string.IsNullOrEmpty(pushToTalkPort) && this.port == null && pptPortExists)
                    {
                        try
                        {
                            Helpers.LogDebug(" BasicPortSettings bps = GetPortSettings()");
                            // Settings that fail to parse throw here and land in the catch below.
                            BasicPortSettings bps = GetPortSettings();
                            Helpers.LogDebug(" this.port = new Port(pushToTalkPort, bps)");
                            this.port = new Port(pushToTalkPort, bps);

                            Helpers.LogDebug("this.port.CTSChange += new Port.CommChangeEvent(port_CTSChange)");
                            // All handlers are attached before Open so that no early line or data
                            // event is missed; UnhookSerialEventHandlers removes the same eight.
                            this.port.CTSChange += new Port.CommChangeEvent(port_CTSChange);

                            Helpers.LogDebug("this.port.DataReceived += new Port.CommEvent(port_DataReceived)");
                            this.port.DataReceived += new Port.CommEvent(port_DataReceived);

                            Helpers.LogDebug("this.port.DSRChange += new Port.CommChangeEvent(port_DSRChange)");
                            this.port.DSRChange += new Port.CommChangeEvent(port_DSRChange);

                            Helpers.LogDebug("this.port.FlagCharReceived += new Port.CommEvent(port_FlagCharReceived)");
                            this.port.FlagCharReceived += new Port.CommEvent(port_FlagCharReceived);

                            Helpers.LogDebug("this.port.OnError += new Port.CommErrorEvent(port_OnError)");
                            this.port.OnError += new Port.CommErrorEvent(port_OnError);

                            Helpers.LogDebug("this.port.PowerEvent += new Port.CommEvent(port_PowerEvent)");
                            this.port.PowerEvent += new Port.CommEvent(port_PowerEvent);

                            Helpers.LogDebug("this.port.RLSDChange += new Port.CommChangeEvent(port_RLSDChange)");
                            this.port.RLSDChange += new Port.CommChangeEvent(port_RLSDChange);

                            Helpers.LogDebug("this.port.TxDone += new Port.CommEvent(port_TxDone)");
                            this.port.TxDone += new Port.CommEvent(port_TxDone);


                            Helpers.LogDebug("this.port.Open()");
                            this.port.Open();

                            Helpers.LogDebug("this.port.IsOpen");
                            if (this.port.IsOpen)
                            {
                                AddToList(string.Format(" {0} is open and waiting", this.port.PortName), FormPushToTalk.DisplayLogLevel.INFO);
                                Helpers.LogDebug(string.Format(" {0} is open and waiting", this.port.PortName));

                                // Only a successful open moves the state to Open and the dock
                                // label to "Ready".
                                portState = PortState.Open;
                                // Device is ready, set labels etc
                                dockScreenStatus = "Ready";

                                Helpers.LogDebug("this.labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus))");
                                this.labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus));

                            }
                        }
                        catch (Exception e)
                        {
                            // A failure in building or opening the port is reported on screen with
                            // the time; the port is dropped, so the monitor's next poll retries it.
                            ShutdownPort();
                            this.KeepPortMonitorGoing = true;
                            dockScreenStatus = string.Format("Retrying port - {0}", DateTime.Now.ToLongTimeString());
                            this.labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus));
                            Helpers.LogError("Port error", e);
                        }
                    }
                    else
                    {
                        this.AddToList(" PPT Port not available", FormPushToTalk.DisplayLogLevel.DEBUG);
                        Helpers.LogInfo(" PPT Port is still not available. ");
                    }
                    Helpers.LogDebug("autoEvent.set() in InitalisePortAndMonitor () EOC ");
                    // Reached whether the open succeeded or failed, so a waiting monitor thread is
                    // always released on this path.
                    autoEvent.Set();
                }
                

            }

        }

        /// <summary>
        /// Builds port settings from string settings; enum names parse case-insensitively and a bad
        /// name or byte size throws. The result is also kept in bps, which test mode reuses for its
        /// second port.
        /// </summary>
        private BasicPortSettings GetPortSettings() 
        {
            Helpers.LogDebug("bps = new BasicPortSettings()");
            bps = new BasicPortSettings();


            Helpers.LogDebug("Setting Baud, Byte, Parity and Stop bits");
            bps.BaudRate = (BaudRates)Enum.Parse(typeof(BaudRates), appSettingsReader.GetValue("BaudRate", typeof(string)).ToString(), true);
            bps.ByteSize = byte.Parse(appSettingsReader.GetValue("ByteSize", typeof(string)).ToString());
            bps.Parity = (Parity) Enum.Parse(typeof(Parity), appSettingsReader.GetValue("Parity", typeof(string)).ToString(), true);
            bps.StopBits = (StopBits)Enum.Parse(typeof(StopBits), appSettingsReader.GetValue("StopBits", typeof(string)).ToString(), true);

            return bps;
        }

        #endregion

        #region port Events
        private void port_TxDone()
        {
            AddToList("Tx Complete", FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug("Tx Complete");
        }

        private void port_RLSDChange(bool NewState)
        {
            AddToList("RLSDChange : " + NewState.ToString(), FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug("RLSDChange : " + NewState.ToString());
        }

        /// <summary>
        /// Must run on the UI thread; the worker and port threads reach it through Invoke. Update
        /// repaints the label at once.
        /// </summary>
        private void UpdateDockScreenStatus()
        {
            this.labelDockStatus.Text = dockScreenStatus;
            labelDockStatus.Update();
        }

        private void UpdatePttScreenStatus()
        {
            this.labelPptTalkStatus.Text = pttScreenStatus;
            labelPptTalkStatus.Update();
        }

        private void port_PowerEvent()
        {
            AddToList("Power event captured ", FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug("Power event captured ");
        }

        private void port_OnError(string Description)
        {
            AddToList("Err: " + Description, FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug("Port error: " + Description);
        }

        private void port_FlagCharReceived()
        {
            AddToList("Set flag received", FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug(string.Format(" FlagCharReceived {0}", ""));
        }

        /// <summary>
        /// A DSR line change is a second source of the talk state: true means talk, false means
        /// listen. Keys are sent only when sendKeysToOs is set, but the watch file and label always
        /// follow the new state.
        /// </summary>
        private void port_DSRChange(Boolean NewState)
        {

            AddToList("DSR changed to : " + NewState.ToString(), FormPushToTalk.DisplayLogLevel.DEBUG);
            Helpers.LogDebug("DSR changed to : " + NewState.ToString());

            if (this.sendKeysToOs)
            {
                //Call back is enabled to directly invoke keypresses
                SendKeyToOs(NewState);
            }
            UpdateWatchFile(NewState);

            if (NewState)
            {
                pttScreenStatus = "TALK";
            }
            else
            {
                pttScreenStatus = "LISTEN";
            }
            labelPptTalkStatus.Invoke(new MethodInvoker(UpdatePttScreenStatus));
        }

        /// <summary>
        /// True creates an empty watch file, or only logs a warning if it is already there; false
        /// deletes it when present. Any file error is logged and not rethrown, so callers carry on.
        /// </summary>
        private void UpdateWatchFile(bool state) 
        {
            try
            {
                Helpers.LogDebug("Updating watch file : " + state.ToString());

                if (!state)
                {
                    if (File.Exists(watchFileFullPath))
                    {
                        Helpers.LogDebug(string.Format("Deleting watch file {0} ", watchFileFullPath));
                        File.Delete(watchFileFullPath);
                    }

                }
                else
                {
                    if (File.Exists(watchFileFullPath))
                    {
                        Helpers.LogWarning(string.Format("Tried to create {0}, but it already exists", watchFileFullPath), new FileNotFoundException());
                    }
                    else 
                    {
                        Helpers.LogDebug(string.Format("Creating watch file {0} ", watchFileFullPath));
                        // CreateText opens a writer; closing it at once leaves an empty file and
                        // releases the handle.
                        File.CreateText(watchFileFullPath).Close();
                    }

                }
            }
            catch (Exception e)
            {                
                Helpers.LogError("Error creating or deleting watch file", e);            
            }

        }


        //MAIN port event
        private void port_DataReceived()
        {
            // Whatever bytes the port has delivered are decoded as UTF-8 and searched for the
            // press and release markers.
            string data = ByteArrayToStr(port.Input);

            AddToList("Data: " + data, FormPushToTalk.DisplayLogLevel.DEBUG);

            // Press is checked first, so a chunk holding both "+PTT=P" and "+PTT=R" counts as a
            // press; text with neither leaves the status unchanged but still refreshes the label.
            if (data.IndexOf("+PTT=P") > -1)
            {
                //down
                SendKeyToOs(true);
                pttScreenStatus = "TALK";

            }
            else if (data.IndexOf("+PTT=R") > -1)
            {
                //up
                SendKeyToOs(false);
                pttScreenStatus = "LISTEN";
            }

            Helpers.LogDebug("Data : " + data);
            labelPptTalkStatus.Invoke(new MethodInvoker(UpdatePttScreenStatus));
                    
        }

        private void port_CTSChange(Boolean NewState)
        {
            AddToList("CTS changed to : " + NewState.ToString(), FormPushToTalk.DisplayLogLevel.DEBUG);

            Helpers.LogDebug(string.Format("CTS changed to : {0} ", NewState.ToString()));
        }
        #endregion
        #region Dock management

        

        /// <summary>
        /// Called on every undocked poll, so the label is rewritten every 2 s while undocked.
        /// </summary>
        private void NotifyRemovedFromCradle() 
        {
            dockScreenStatus = "Unit removed from dock";
            Helpers.LogDebug("Unit removed from dock");
            labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus)); 
        }

        private void NotifyAddedToCradle() 
        {

            Helpers.LogDebug(string.Format("Unit is docked on {0} ", dockingPort));
            
            dockScreenStatus = "Unit is docked";
            labelDockStatus.Invoke(new MethodInvoker(UpdateDockScreenStatus));       
        }
        #endregion

        /// <summary>
        /// Unhooks and closes only an open port, then drops the reference either way, so the next
        /// docked poll rebuilds it. If unhooking or closing throws, the catch logs it and the old
        /// reference stays.
        /// </summary>
        private void ShutdownPort() 
        {
            Helpers.LogDebug("ShutdownPort");

            if (this.port != null)
            {
                Helpers.LogDebug("Port is not null");

                try
                {
                    if (this.port.IsOpen)
                    {
                        Helpers.LogDebug("Port is still open...unhooking events");
                        //Unsubscribe from serial port events

                        UnhookSerialEventHandlers();

                        Helpers.LogDebug("Now closing ports");
                        this.port.Close();
                        Helpers.LogDebug("Closed called");
                    }
                    this.port = null;
                    Helpers.LogDebug("Port is now closed and null");
                }
                catch (Exception e)
                {
                    Helpers.LogError("ShutdownPort error", e);
                }
            }
            else
            {
                Helpers.LogDebug("Port was null - shutdown not required");

            }
        }

        private void menuItemStop_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Marshals itself onto the UI thread, then shows the entry only if the logger has that
        /// level enabled, newest first with the time in front.
        /// </summary>
        private void AddToList(String entry, DisplayLogLevel level)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(myDelegate, entry, level);
            }
            else
            {
                bool canAdd = false;
                switch (level)
                { 
                    case DisplayLogLevel.DEBUG :
                        if (Helpers.Logger.IsDebugEnabled)
                        {
                            canAdd = true;
                        }
                        break;
                    case DisplayLogLevel.ERROR: 
                        if(Helpers.Logger.IsErrorEnabled)
                        {
                            canAdd = true;
                        }
                        break;
                    case DisplayLogLevel.WARN: 
                        if(Helpers.Logger.IsWarnEnabled)
                        {
                            canAdd = true;
                        }
                        break;
                    case DisplayLogLevel.INFO: 
                        if(Helpers.Logger.IsInfoEnabled)
                        {
                            canAdd = true;
                        }
                        break;
                }

                if (canAdd)
                {
                    // Once the list holds more than 30 entries it is emptied completely: the 31st
                    // entry is kept until the next add clears everything and leaves one line.
                    if (this.listBox1.Items.Count > 30)
                    {
                        listBox1.Items.Clear();
                    }

                    this.listBox1.Items.Insert(0, System.DateTime.Now.ToLongTimeString() + " " + entry);
                    this.listBox1.Update();
                }
            }
        }

        private void buttonClear_Click(object sender, System.EventArgs e)
        {
            listBox1.Items.Clear();
        }

        /// <summary>
        /// Decodes the whole array as UTF-8; a null array throws.
        /// </summary>
        public static string ByteArrayToStr(byte[] bytes)
        {

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();   
            return encoding.GetString(bytes, 0, bytes.Length);
        }
       
        /// <summary>
        /// Marshals to the UI thread, then true presses the key down and false releases it.
        /// </summary>
        private void SendKeyToOs(bool state) 
        {
            if (this.InvokeRequired)
            {
                                
                this.Invoke(mySendKeyDelegate, state);
            }
            else
            {
                
                Helpers.LogDebug("Sending Key to OS : " + state.ToString());

                if (!state)
                {
                    SpeakerPhone.KeyUp();
                }
                else
                {
                    SpeakerPhone.KeyDown();
                }
            }



        }


        /// <summary>
        /// Creates the watch file, then, with the main port open, opens a second Port on the same
        /// name with the stored settings and writes an ASCII greeting; any failure is shown and
        /// logged.
        /// </summary>
        private void menuItemTestMode_Click(object sender, System.EventArgs e)
        {
            UpdateWatchFile(true);

            if (this.port != null && this.port.IsOpen)
            {
                try
                {
                    AddToList(" Trying to say hello to " + port.PortName, FormPushToTalk.DisplayLogLevel.DEBUG);
                    Port port2 = new Port(port.PortName, bps);
                    port2.Open();
                    port2.Output = StringToByteArray("Hello there");
                    port2.Close();
                    port2.Dispose();
                }
                catch (Exception ex)
                {
                    AddToList(" Could not send test mesg", FormPushToTalk.DisplayLogLevel.ERROR);
                    AddToList(ex.Message, FormPushToTalk.DisplayLogLevel.ERROR);
                    Helpers.LogError("Could not send test mesg", ex);
                }
            }
        }


        /// <summary>
        /// ASCII encoding turns each character outside that range into '?'.
        /// </summary>
        private byte[] StringToByteArray(string s)
        {
            return System.Text.Encoding.ASCII.GetBytes(s);
        }

        /// <summary>
        /// Sends a press then an immediate release while the form is hidden, then shows the form
        /// again.
        /// </summary>
        private void menuItemMinimiseAndTestKeys_Click(object sender, System.EventArgs e)
        {
            
            this.Hide();
            AddToList(" Testing Send Keys", FormPushToTalk.DisplayLogLevel.DEBUG);
            SendKeyToOs(true);
            AddToList(" Just sent Key Down", FormPushToTalk.DisplayLogLevel.DEBUG);
            SendKeyToOs(false);
            AddToList(" Just sent Key Up", FormPushToTalk.DisplayLogLevel.DEBUG);
            AddToList(" Test Complete", FormPushToTalk.DisplayLogLevel.DEBUG);
            this.Show();
        }


        /// <summary>
        /// One-shot timer: it fires after 1000 ms and its handler disables it before minimising.
        /// </summary>
        private void MinimiseOnStart()
        {
            timerForMinimise = new System.Windows.Forms.Timer();
            timerForMinimise.Tick += new System.EventHandler(timerForMinimise_Tick);
            timerForMinimise.Interval = 1000;
            timerForMinimise.Enabled = true;
        }

        private void timerForMinimise_Tick(object sender, System.EventArgs e)
        {
            this.timerForMinimise.Enabled = false;
            Minimize();
        }



        /// <summary>
        /// The window styles are set first so the form has a minimise box when ShowWindow is called
        /// on its handle.
        /// </summary>
        private void Minimize()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            WindowState = FormWindowState.Normal;
            ControlBox = true;
            MinimizeBox = true;
            MaximizeBox = true;

            FormPushToTalk.ShowWindow(this.Handle, SW_MINIMIZED);
        }

        /// <summary>
        /// Loads the tray icon from an .ico file in the executable's folder; any failure shows a
        /// message and is logged, and the form runs without a tray icon image.
        /// </summary>
        private void MakeIcon()
        {
            try
            {
                notifyIcon = new NotifyIcon();

                string ico = this.GetCurrentDirectory() + @"\Intermec.ico";
                // The stream is closed after the Icon is built from it.
                using (FileStream icoStream = new FileStream(ico, FileMode.Open))
                {
                    notifyIcon.Icon = new Icon(icoStream);
                }
                notifyIcon.Visible = true;

                notifyIcon.Click += new System.EventHandler(this.notifyIcon_Click);
                notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);

            }
            catch (Exception exc)
            {
                MessageBox.Show("Cannot create icon");
                Helpers.LogError("Icon error", exc);
            }
        }

        private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
        {

            MessageBox.Show("Double click");
        }


        public string GetCurrentDirectory()
        {
            // Location is the executable's path, and its folder is returned.
            String exeFullName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(exeFullName);
        }



        /// <summary>
        /// Brings the form back after the Minimise or test menu items have hidden it.
        /// </summary>
        private void notifyIcon_Click(object sender, System.EventArgs e)
        {
            this.Show();
        }

        /// <summary>
        /// Order matters: the loop flag is cleared first, the port is closed, then the exit signal
        /// is awaited before the application exits.
        /// </summary>
        private void menuItemQuit_Click(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show( "Quit Now?", "?", MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (result == DialogResult.Yes)
            {
                Helpers.LogDebug("Shutting down - menuItemQuit_Click");
                AddToList("Shutting down", FormPushToTalk.DisplayLogLevel.INFO);

                this.KeepPortMonitorGoing = false;

                Helpers.LogDebug("Shutting down port - menuItemQuit_Click");
                AddToList("ShutdownPort", FormPushToTalk.DisplayLogLevel.INFO);
                // Closing here also unhooks the port events, so no handler runs while the form is
                // shutting down.
                ShutdownPort();

                Helpers.LogDebug("App exit - menuItemQuit_Click");
                AddToList("Waiting on cleanup", FormPushToTalk.DisplayLogLevel.INFO);
                // This waits at most 5 s for the monitor loop to finish its current pass and
                // signal, pumping queued UI calls meanwhile so the monitor thread is not left
                // waiting in Invoke while this thread waits on the event.
                for (int waited = 0; waited < 5000 && !autoEventOnExit.WaitOne(100, false); waited += 100)
                {
                    Application.DoEvents();
                }
                AddToList("Bye", FormPushToTalk.DisplayLogLevel.INFO);
                // Hidden here, on the UI thread: under Mono the finalizer's hiding spins in the tray code.
                notifyIcon.Visible = false;
                Application.Exit();
            }

        }


        private void menuItemMinimise_Click(object sender, System.EventArgs e)
        {
            this.Hide();
        }

        private void menuItemStart_Click(object sender, System.EventArgs e)
        {
            GetAvailablePorts();
        }

        /// <summary>
        /// Returns whatever names the platform reports, with no ordering.
        /// </summary>
        private string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();

        }

        /// <summary>
        /// Sorts the given array in place before filling the combo box.
        /// </summary>
        private void AddPortsToComboBox(string[] portNames)
        {
            comboBoxPorts.Items.Clear();

            Array.Sort(portNames);
            foreach (string pt in portNames)
            {
                comboBoxPorts.Items.Add(pt);
            }
            Helpers.LogDebug(string.Format(" Ports available {0}", string.Join(",",portNames)));
        }

        /// <summary>
        /// Runs the same setup as the monitor thread, but on a direct click of the Monitor button.
        /// </summary>
        private void buttonMonitor_Click(object sender, System.EventArgs e)
        {
            InitalisePortAndMonitor();
        }


        /// <summary>
        /// Removing with a new delegate works because delegates compare equal when target and
        /// method match. ShutdownPort calls this only while the port is open.
        /// </summary>
        private void UnhookSerialEventHandlers()
        {
            System.Diagnostics.Debug.Assert(this.port != null);
            //Unsubscribe from serial port events

            this.port.CTSChange -= new Port.CommChangeEvent(port_CTSChange);
            this.port.DataReceived -= new Port.CommEvent(port_DataReceived);
            this.port.DSRChange -= new Port.CommChangeEvent(port_DSRChange);
            this.port.FlagCharReceived -= new Port.CommEvent(port_FlagCharReceived);
            this.port.OnError -= new Port.CommErrorEvent(port_OnError);
            this.port.PowerEvent -= new Port.CommEvent(port_PowerEvent);
            this.port.RLSDChange -= new Port.CommChangeEvent(port_RLSDChange);
            this.port.TxDone -= new Port.CommEvent(port_TxDone);
        }
    }
}
