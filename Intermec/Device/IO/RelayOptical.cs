/*
 * Wraps the native ITCRelayOptical.dll as a Component that exposes 16 relay outputs and 16 optical
 * inputs as boolean properties, plus input-change and connection events. Relay writes go through a
 * cached 16-bit mask, iRelays, and relay reads refresh that cache from the device. Construction
 * checks for the native files, opens the device, reads the initial relays and starts background
 * threads. One thread polls the optical inputs every refresh interval; the other reports
 * connection changes. Both hand their events to the constructing thread through a hidden Control.
 * Native failures surface as RelayOptoException through hr for negative codes, and as
 * RelayOpticalException through SdkResultCode for error-severity codes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

namespace Intermec.Device.IO
{
	/// <summary>
	/// RelayOptical class allows the user to Get and Set the relays on the RelayOptoICE-10 with single method calls
	///  i.e. myRelay.Relay1 = true for instance.
	/// </summary>		
		
	public class RelayOptical : Component
	{
		//
		// Class constructor to specify the refresh time.
		//
		public RelayOptical (uint iRefreshTime)
		{			
			// InitRelayOptical clamps any positive refresh time to 10–32767 ms; zero starts no
			// polling thread, so OptoChange never fires.
			InitRelayOptical(iRefreshTime);		
		}

		public RelayOptical ()
		{			
			// With zero, the optical inputs are read only on demand through the Opto properties.
			InitRelayOptical(0);						
		}
		
		/// <summary>
		/// The threads are aborted first, the hidden Control is released only on an explicit
		/// dispose, and the native close is skipped when InitRelayOptical recorded a missing file
		/// in iMissingDlls.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (workerThread != null)
			{
				// Both threads loop forever, so aborting them is the only way they stop.
				workerThread.Abort ();
			}
			if (workerThreadConnect != null)
			{
				workerThreadConnect.Abort ();
			}
			if (disposing)
			{
				FormsCtrl.Dispose ();
			}

			if (iMissingDlls == 0)
			{
				ITCOptoClose ();
			}
			base.Dispose (disposing);
		}
			 		
		/// <summary>
		/// Changes one bit of the cached mask and writes the whole mask, so other relays keep their
		/// last known state; e.g. iRelays 0x0005 with Num2 cleared becomes 0x0001, and 0x0001 is
		/// sent. relayNumb is an OptoRelaySelect bit, not an index.
		/// </summary>
		void SetRelay (ushort relayNumb, bool bSet)
		{
			if (bSet)
			{
				iRelays |= relayNumb;
			}
			else
			{
				iRelays &= (ushort) ~relayNumb;
			}

			ITCSetRelays (iRelays);
		}

		/// <summary>
		/// Replaces every relay at once with a raw mask where bit k drives relay k; nothing is sent
		/// if a native file was missing at construction.
		/// </summary>
		public void SetAllRelays (ushort iAllRelays)
		{
			if (iMissingDlls == 0)
			{
				iRelays = iAllRelays;
				ITCSetRelays (iRelays);
			}
		}
		
		
		
		// READ-ONLY PROPERTY DeviceConnected - Tells whether the optorelay2 device is attached to the USB

		public bool DeviceConnected
		{
			get
			{
				// Queries the native library on every read; no value is cached.
				return ITCIsDeviceConnected();
			}
		}		
					
		/// <summary>
		/// Refreshes the cache only when the device reports itself connected. If the read does not
		/// return ITC_SUCCESS, the previous cached mask is returned. A disconnected device reads as
		/// all relays off, and the cache is left untouched.
		/// </summary>
		ushort getRelays ()
		{
			ushort iTheseRelays = 0;
			uint uiResult;
			if (ITCIsDeviceConnected())
			{				
				uiResult = ITCGetRelays (ref iTheseRelays);
				if ((uint)NativeSdkError.ITC_SUCCESS == uiResult)
				{
					iRelays = iTheseRelays;
				}
				return (iRelays);
			}
			return (0);	
		}

		//BOOL PROPERTIES Getters and Setters
		public bool Relay0 
		{
			// Each RelayN getter reads the live mask through getRelays and tests the
			// OptoRelaySelect bit for N.
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num0) > 0) return true;
				else return false;
			}
			// Each RelayN setter changes only bit N, via SetRelay.
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num0, value);
			}
		}
	
		public bool Relay1 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num1) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num1, value);
			}
		}

		public bool Relay2 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num2) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num2, value);
			}
		}
	
		public bool Relay3 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num3) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num3, value);
			}
		}

		public bool Relay4 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num4) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num4, value);
			}
		}
	
		public bool Relay5 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num5) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num5, value);
			}
		}

		public bool Relay6 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num6) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num6, value);
			}
		}
	
		public bool Relay7 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num7) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num7, value);
			}
		}

		public bool Relay8 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num8) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num8, value);
			}
		}
	
		public bool Relay9 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num9) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num9, value);
			}
		}

		public bool Relay10 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num10) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num10, value);
			}
		}
	
		public bool Relay11 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num11) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num11, value);
			}
		}

		public bool Relay12 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num12) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num12, value);
			}
		}
	
		public bool Relay13 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num13) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num13, value);
			}
		}

		public bool Relay14 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num14) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num14, value);
			}
		}
	
		public bool Relay15 
		{
			get
			{
				if (((uint)getRelays() & (uint)OptoRelaySelect.Num15) > 0) return true;
				else return false;
			}
			set 
			{
				SetRelay ((ushort) OptoRelaySelect.Num15, value);
			}
		}

		//
		// Optical Getters: Opto0 - Opto15
		//
		public bool Opto0
		{
			// Each OptoN getter does a fresh native read of all inputs through GetOneOpto, so
			// reading several inputs costs several native calls.
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num0));                
			}
		}
	
		//Opto1
		public bool Opto1
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num1));                
			}
		}
		
		//Opto2
		public bool Opto2
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num2));                
			}
		}

		//Opto3
		public bool Opto3
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num3));                
			}
		}

		//Opto4
		public bool Opto4
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num4));                
			}
		}
	
		//Opto5
		public bool Opto5
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num5));                
			}
		}
		
		//Opto6
		public bool Opto6
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num6));                
			}
		}

		//Opto7
		public bool Opto7
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num7));                
			}
		}

		//Opto8
		public bool Opto8
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num8));                
			}
		}
	
		//Opto9
		public bool Opto9
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num9));                
			}
		}
		
		//Opto10
		public bool Opto10
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num10));                
			}
		}

		//Opto11
		public bool Opto11
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num11));                
			}
		}

		//Opto12
		public bool Opto12
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num12));                
			}
		}
	
		//Opto13
		public bool Opto13
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num13));                
			}
		}
		
		//Opto14
		public bool Opto14
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num14));                
			}
		}

		//Opto15
		public bool Opto15
		{
			get
			{
				return (GetOneOpto (OptoRelaySelect.Num15));                
			}
		}

		/// <summary>
		/// Reads the full input mask and tests one bit; the changed mask returned alongside is
		/// discarded. When a native file was missing, assigning iMissingDlls to hr.hResult raises
		/// RelayOptoException, because every value stored there is negative.
		/// </summary>
		bool GetOneOpto(OptoRelaySelect optoRelaySelect)
		{
			ushort pwOptoMask = 0, pwChangedMask = 0;
			if (iMissingDlls != 0)
			{
				hr.hResult = iMissingDlls;
				return false;
			}
			ITCGetAllOpto (ref pwOptoMask, ref pwChangedMask);				
			if (((uint)pwOptoMask & (uint)optoRelaySelect) > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		//
		// Event handler for OptoChange event, adds a target to the delegate list
		//
		public event OptoChangeEventHandler OptoChange
		{
			// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
			// are serialised.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{ 
				optoChangeHandlers += value;
			} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{ 
				optoChangeHandlers -= value;
			}
		}
		
		//
		// Event handler for OptoConnection event, adds a target to the delegate list
		//				
		public event OptoConnectionEventHandler OptoConnection
		{
			// Same locking as OptoChange, applied to the connection subscriber list.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{ 
				optoConnectionHandlers += value;
			} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{ 
				optoConnectionHandlers -= value;
			}
		}
		
		/*
		 * DLL entry points
		 */
		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCOptoOpen (uint iRefreshTime);

		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCOptoClose ();

		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCSetRelays (ushort iBitMask);
		
		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCGetRelays (ref ushort iBitMask);

		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCGetAllOpto (
			ref  ushort iBitMask, ref ushort iChangedMask);			
		
		[DllImport("ITCRelayOptical.dll")]
		internal static extern bool ITCIsDeviceConnected ();
		
		[DllImport("ITCRelayOptical.dll")]
		private static extern uint ITCOptoConnectChange ();

		/// <summary>
		/// Subscriber lists. The polling thread checks optoChangeHandlers before each native read,
		/// so no input polling happens while nobody is subscribed.
		/// </summary>
		OptoChangeEventHandler optoChangeHandlers;
		OptoConnectionEventHandler optoConnectionHandlers;

		//
		// Wait thread
		//
		void ThreadedWait()
		{
			while(true) // forever
			{	
				// The sleep comes first, so the first poll happens one refresh interval after
				// start.
				Thread.Sleep((int) gRefreshTime);
				ushort optoMask = 0;
				ushort	iChangedMask = 0;

				if (optoChangeHandlers != null)
				{
					ITCGetAllOpto (ref optoMask,ref iChangedMask);					
					// A zero changed mask raises nothing.
					if (iChangedMask > 0)
					{
						// The arguments travel through a field rather than a parameter.
						// Control.Invoke blocks until OptoNotifyEvent has run on the UI thread and
						// cleared the field, so the next poll cannot overwrite it first.
						OptoChangeEventArguments = new OptoChangeEventArgs(optoMask,iChangedMask);
						FormsCtrl.Invoke (new EventHandler(OptoNotifyEvent));
					}
				}				
			}
				
		}			
		
		//
		// First pass flag for the connection wait thread
		//
		bool ThreadFirstPass = true;

		//
		// Connection wait thread
		//
		void ThreadedChangeWait()
		{
			uint iRetVal = 0;
			while (iRetVal >= 0)
			{								
				// On the first pass the current state is reported at once instead of waiting for a
				// change, so subscribers learn whether a device is already present.
				if (ThreadFirstPass)
				{
					if (DeviceConnected)
					{
						iRetVal = 1;	// Base stations have no wait method
					}
					ThreadFirstPass = false;
				}
				else
				{
					// Later passes take the connection status from ITCOptoConnectChange.
					iRetVal = RelayOptical.ITCOptoConnectChange();
					
				}
				if (iRetVal >= 0)
				{
					// A result of 1 means connected and anything else disconnected; if no device
					// is attached on the first pass, iRetVal is still 0, so a disconnected notice
					// is sent.
					OptoConnectionEventArguments = new OptoConnectionEventArgs(iRetVal == 1);						
					FormsCtrl.Invoke (new EventHandler(OptoConnectNotifyEvent));
				}																								
			}								
		}			
		//
		// UI Thread
		//
		void OptoNotifyEvent(Object dummyobject, EventArgs dummyArgs)
		{
			// Runs on the thread that owns FormsCtrl; the field is cleared after delivery, so each
			// argument object is raised once.
			if (optoChangeHandlers != null)
			{
				optoChangeHandlers(this, OptoChangeEventArguments);
			}					
			OptoChangeEventArguments = null;
		}			

		void OptoConnectNotifyEvent(Object dummyobject, EventArgs dummyArgs)
		{
			if (optoConnectionHandlers !=null)
			{
				optoConnectionHandlers(this, OptoConnectionEventArguments);
			}
			OptoConnectionEventArguments = null;
		}

		//
		// Private member variables
		//

		private Thread workerThread;
		private Thread workerThreadConnect;
		/// <summary>
		/// Milliseconds between optical polls, after clamping.
		/// </summary>
		private uint gRefreshTime;	//polling iteration
		/// <summary>
		/// Zero when the native files were found, otherwise one of the negative codes set in
		/// InitRelayOptical; it gates SetAllRelays, GetOneOpto and the close in Dispose.
		/// </summary>
		private int iMissingDlls;
		private int _SdkResultCode;

		/// <summary>
		/// Last known relay mask, where bit k is relay k; writes always send the whole mask.
		/// </summary>
		private ushort iRelays;

		OptoChangeEventArgs OptoChangeEventArguments;
		OptoConnectionEventArgs OptoConnectionEventArguments;

        /// <summary>
        /// Created on the constructing thread, so Invoke from the worker threads runs the handlers
        /// there.
        /// </summary>
        internal Control FormsCtrl;


        /// <summary>
        /// Stores a native result and throws RelayOpticalException when NativeSdkError.IsError
        /// finds both severity bits 31:30 set; success, warning and information codes are only
        /// stored.
        /// </summary>
        internal int SdkResultCode
        {
            get
            {
                return _SdkResultCode;
            }
            set
            {
                _SdkResultCode = value;
                if (NativeSdkError.IsError(value))
                {
                    throw new RelayOpticalException(value, NativeSdkError.MapToMessage(value));                    
                }        
            }
        }

		
		/// <summary>
		/// Order matters: the Control must exist before the threads start, ITCOptoOpen runs before
		/// the relays are read, and the refresh time is clamped before the polling thread uses it.
		/// </summary>
		private void InitRelayOptical (uint iRefreshTime)
		{
            // We have to create a Form object to invoke events up through the common
            // language runtime- Forms on the UI thread.  				
            FormsCtrl = new Control();
            IntPtr handle = FormsCtrl.Handle; // the worker threads' Invoke needs the handle now
			
			// Absolute device paths under \windows. ITCRelayOptical.dll is checked on its own,
			// while windrvr6.dll decides whether the device is opened at all.
			FileInfo fileinfo = new FileInfo ("\\windows\\ITCRelayOptical.dll");
			if (!fileinfo.Exists)
			{
				// Assigning a negative code to hr.hResult throws RelayOptoException at once, so a
				// missing ITCRelayOptical.dll ends construction here.
				iMissingDlls = -1047461840;
				hr.hResult = -1047461840;
                SdkResultCode = NativeSdkError.OPTO_DLL_NOT_LOADED;
			}
			fileinfo = new FileInfo ("\\windows\\windrvr6.dll");
			if (fileinfo.Exists)
			{
				// The open call receives 0 rather than the refresh time; polling is done by
				// ThreadedWait. hr.hResult is set before SdkResultCode, so a negative native
				// result raises RelayOptoException from hr first.
				hr.hResult = (int) ITCOptoOpen (0);
                SdkResultCode = hr.hResult;
				ITCGetRelays (ref iRelays);

				gRefreshTime = iRefreshTime;
				// Example: 5 becomes 10, 40000 becomes 32767, and 0 stays 0.
				if (gRefreshTime < 10 && gRefreshTime > 0)
				{
					gRefreshTime = 10;
				}
				if (gRefreshTime > 32767)
				{
					gRefreshTime = 32767;
				}
				// Tests the caller's value; a zero refresh leaves workerThread null, which Dispose
				// tolerates.
				if (iRefreshTime > 0)
				{
					workerThread	= new Thread (new ThreadStart(ThreadedWait));
					workerThread.IsBackground = true;
					workerThread.Start();	
				}

				// The connection thread runs whatever the refresh time is.
				workerThreadConnect	= new Thread (new ThreadStart(ThreadedChangeWait));
				workerThreadConnect.IsBackground = true;
				workerThreadConnect.Start();

			} 
			else 
			{
				// Without windrvr6.dll no device is opened and no thread starts; hr.hResult then
				// throws with the -104 message.
				iMissingDlls = -104;
				hr.hResult = -104;
			}

		}

		//
		// Bit masks selecting a single relay or optical input
		//
		public enum OptoRelaySelect
		{
			/// <summary>
			/// Num k equals 1 &lt;&lt; k, matching bit k of the native masks and index k of the
			/// OptoChangeEventArgs arrays.
			/// </summary>
			Num0 = 1,
			Num1 = 2,
			Num2 = 4,
			Num3 = 8,
			Num4 = 16,
			Num5 = 32,
			Num6 = 64,
			Num7 = 128,
			Num8 = 256,
			Num9 = 512,
			Num10 = 1024,
			Num11 = 2048,
			Num12 = 4096,
			Num13 = 8192,
			Num14 = 16384,
			Num15 = 32768
		}

	}	//public class RelayOptical: Component
	
	/// <summary>
	/// Class hr: Internal class for managing native result codes
	/// </summary>
	class hr 
	{
		/// <summary>
		/// Static, so the last result and message are shared by every RelayOptical instance.
		/// </summary>
		private static string message;
		private static int _lasthResult;

		internal static int hResult
		{
			get
			{
				return _lasthResult;
			}
			// Any negative value becomes a RelayOptoException with a message chosen by code, and
			// unknown negative codes are shown in hexadecimal; zero and positive values are stored
			// silently.
			set
			{
				_lasthResult = value;
				if (_lasthResult < 0)
				{
					switch (_lasthResult)
					{
						case NativeSdkError.OPTO_DLL_NOT_LOADED:
							message = "Driver not installed.";
							break;

						case -1047461840:
							message = "Missing files, install OptoRelay.CAB ";
							break;
						
						case -1047461839:
							message = "Device has not yet been attached to the USB interface.";
							break;
						
						case -104:
							message = "Missing files, Driver not loaded, This is not a supported device, or install needed. ";
							break;
						
						case -105:
							message = "Failed to create named event to get notification of Optical input change";
							break;

						default:
							message = "Error status in ITCRelayOptical.dll hResult " + _lasthResult.ToString("X");	 										
							break;
					}

					throw new RelayOptoException (_lasthResult, message);
				}
			}
		}
	} //class hr 
	
	/// <summary>
	/// Class RelayOptoException 
	/// </summary>
	public class RelayOptoException: Exception
	{
		/// <summary>
		/// Holds the negative native code that hr mapped.
		/// </summary>
		public int hResult;

		public RelayOptoException(int hResult, string Message) : base(Message)
		{
			this.hResult = hResult;
		}
		
	}

	/// <summary>
	/// Public class for OptoConnectionEventHandler
	/// </summary>
	public class OptoConnectionEventArgs: EventArgs
	{
		public bool Connected;

		public OptoConnectionEventArgs(bool isConnected)
		{	
			Connected = isConnected;
		}		
	}

	/// <summary>
	/// Public class for OptoChangeEventHandler
	/// </summary>
	public class OptoChangeEventArgs: EventArgs
	{
		public bool[] State;		   
		public bool[] Changed;		   

		/// <summary>
		/// Unpacks two 16-bit masks so that bit n becomes index n; e.g. iBitMask 0x0005 sets
		/// State[0] and State[2], while Changed marks which inputs caused the event.
		/// </summary>
		public OptoChangeEventArgs(ushort iBitMask, ushort iChangedMask)
		{
			State = new bool [16];
			Changed = new bool [16];	
			for (int n = 0; n < 16; n++)			
			{
				// The mask is widened before testing, so bit 15 still maps to State[15].
				if (((long) iBitMask & (1 << n)) > 0)
				{
					State[n] = true;
				}
				else
				{
					State [n] = false;
				}

				if (((long) iChangedMask & (1 << n)) > 0)
				{
					Changed[n] = true;
				}
				else
				{
					Changed [n] = false;
				}

			}
		}	
	}

	/// <summary>
	/// Delegate OptoChangeEventHandler: Event handler that shows opto inputs (16 maximum for any optorelay device) 
	/// change states.  This opto change event handler is part of the Runtime.
	/// </summary>
	public delegate void OptoChangeEventHandler (Object sender, OptoChangeEventArgs oece);
	
	
	/// <summary>
	/// Delegate OptoConnectionEventHandler: Event handler that informs the program that the device has been attached to
	/// the USB Interface, sometimes the user might have unplugged the device from the port.
	/// </summary>
	public delegate void OptoConnectionEventHandler (Object sender, OptoConnectionEventArgs ococe);	
} //namespace Intermec.Device.IO
