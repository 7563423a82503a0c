using System;
using System.ComponentModel;

using Honeywell.Mobility;
using Intermec.Device.Audio;


namespace Honeywell.Mobility.Device.Audio
{
	/// <summary>
	/// Construct a set of Tone references for deterministic playback.  
	/// </summary>
	public class PolyTone : System.ComponentModel.Component
	{

		private System.ComponentModel.Container components = null;

		public enum VOLUME : int
		{
			OFF = 0,
			LOW = 1,
			NORMAL = 2,
			LOUD = 3,
			VERY_LOUD = 4,
			MUTE = 0x11111112,
			UNMUTE = 0x11111113,
			CURRENT_CFG_VOL = 0x22222222,
		};


		/// <summary>
		/// The message describing the result of the last operation.
		/// </summary>
		public string  LastResultMessage
		{
			get { return _LastResultMessage; }
		}


		private int ParamCount;


		/// <summary>
		/// The number of tones in the PolyTone.
		/// </summary>
		public int Count
		{
			get { return numTones; }
		}

		/// <summary>
		/// True if the PolyTone holds at least one tone.
		/// </summary>
		public bool IsPlayable
		{
			get
			{
				if( 0 == numTones )	
					return false;
				
				return true;
			}
		}

		/// <summary>
		/// True if Play is enabled to rethrow exceptions.
		/// </summary>
		public bool EnableExceptions
		{
			get { return _EnableExceptions; }
			set { _EnableExceptions = value; }
		}


		/// <summary>
		/// True if the constructors are enabled to rethrow exceptions.
		/// </summary>
		public static bool EnableCtorExceptions;


		/// <summary>
		/// Gets and sets the volume of all tones. Set to MUTE or UNMUTE for muting.
		/// </summary>
		/// <returns></returns>
		public VOLUME CurrentVolume
		{
			get { return (VOLUME)_CurrentVolume; }
			set
			{	
				bool ForceVolume;
				// The casts rely on both VOLUME enums sharing the same numeric values.
				Tone.VOLUME ToneVol = Tone.FilterVolume((Tone.VOLUME)value);

				if(VOLUME.UNMUTE == value)
				{
					// As in Tone, UNMUTE restores the saved level only while muted, and it does
					// not push that level to the tones.
					if(Tone.VOLUME.MUTE == _CurrentVolume)
					{
						_CurrentVolume = _RestoreVolume;
					}
					ForceVolume = false;
				}
				else if(VOLUME.MUTE == value)
				{
					ForceVolume = false;
					// A repeated MUTE keeps the saved level.
					if(Tone.VOLUME.MUTE != _CurrentVolume)
					{
						_RestoreVolume = _CurrentVolume;
						_CurrentVolume = Tone.VOLUME.MUTE;
					}
				}
				else if(Tone.VOLUME.MUTE == _CurrentVolume)
				{
					_RestoreVolume = ToneVol;		
					ForceVolume = true;
				}
				else
				{
					_CurrentVolume = ToneVol;	
					_RestoreVolume = ToneVol;	
					ForceVolume = true;
				}
			
				// Mute and unmute change only this object's state; Play checks that state before
				// playing any tone, so the member tones keep their own volumes.
				if(ForceVolume)
				{
	 				foreach(Tone T in ToneList)
					{
						// Each tone takes its own mute path, so a level forced here while muted is
						// stored only as that tone's restore level.
						T.CurrentVolume = ToneVol;
					}
				}
			}
		}


		private Tone[] ToneList;
		private int numTones;




		private string _LastResultMessage = "Success";
		private bool _EnableExceptions;
		private Tone.VOLUME _CurrentVolume;
		private Tone.VOLUME _RestoreVolume;


		/// <summary>
		/// Construct two default tones, (800, 70, 4) and (1400, 70, 4).  The corresponding <see cref="PolyTone.LastResultMessage"/> 
		/// and <see cref="PolyTone.IsPlayable"/> should be polled to ensure the PolyTone is ready for playback.
		/// </summary>
		public PolyTone()
		{
			// These are three values per tone: pitch, duration and physical volume, giving two
			// tones.
			int []Parms = new int [] {800, 70, 4, 1400, 70, 4};		

			try
			{
				if( true == Tone.IsAudioToneSupported )
				{
					ParamCount = Parms.Length;
					numTones = ParamCount / 3;

					ToneList = new Tone [numTones]; 
				}
				else
				{
					_LastResultMessage = "Missing audio library or associated dependents.";
					throw new AudioToneException(NativeSdkError.ITC_ERROR, _LastResultMessage);
				}
	
                _CurrentVolume = Tone.VOLUME.VERY_LOUD;


				int i =0;
				int j = 0;
				for( ; i<numTones; i++ )
				{
					// The internal constructor takes a physical volume, so a value of 0 makes that
					// tone permanently silent.
					ToneList[i] = new Honeywell.Mobility.Device.Audio.Tone(Parms[j], Parms[1+j], Parms[2+j], 0);
					j += 3;
				}
			}
			catch(Exception E)
			{
				_LastResultMessage = E.Message;
				FaultCleanup();

				// By default a constructor failure is silent; callers must check IsPlayable or
				// LastResultMessage.
				if( EnableCtorExceptions )
					throw E;
			}
		}


		/// <summary>
		/// Construct a PolyTone with sets of integer number arguments in groups of three representing Tone(Pitch, Duration, Volume)
		/// An example constructing three audio tones: <code>PolyTone myPoly = new PolyTone(800, 70, 4, 1400, 50, 3, 2000, 70, 4);</code>  
		/// Three tones were constructed with the first Tone(800, 70, 4), the second Tone(1400, 50, 3), and the third Tone(2000, 70, 4).
		/// </summary>
		/// <param name="Tones"></param>
		public PolyTone(params int [] Tones)
		{	
			try
			{
				// A multiple of three includes zero, so an empty argument list builds an
				// unplayable PolyTone without any error.
				if( (0 == (Tones.Length % 3)) && (true == Tone.IsAudioToneSupported)) 
				{
					ParamCount = Tones.Length;
					numTones = ParamCount / 3;

					ToneList = new Tone [numTones]; 
				}
				else
				{
					ArgsFaultToString(Tones.Length);
					throw new AudioToneException(NativeSdkError.ITC_ERROR, _LastResultMessage);						
				}

				//
				// The default volume
				//
                _CurrentVolume = Tone.VOLUME.VERY_LOUD;

				int i =0;
				int j = 0;
				for( ; i<numTones; i++ )
				{
					ToneList[i] = new Honeywell.Mobility.Device.Audio.Tone(Tones[j], Tones[1+j], Tones[2+j], 0);
					j += 3;
				}
			}
			catch(Exception E)
			{
				_LastResultMessage = E.Message;
				FaultCleanup();

				if( EnableCtorExceptions )
					throw E;
			}
		}


		/// <summary>
		/// Construct a PolyTone with sets of arguments in groups of three representing Tone(Pitch, Duration, Volume).  Iterates 
		/// from Tones[0] to Tones[Tones.Length] where the list must be multiples of 3.  An example constructing three type object 
		/// audio tones from object arguments: <code>PolyTone myPoly = new PolyTone(800, 70, Tone.VOLUME.NORMAL, 1400, 50, 3, 2000, 70, 1);</code>  
		/// Three Tones were constructed with the first Tone(800, 70, Tone.VOLUME.NORMAL), the second Tone(1400, 50, 3), and the third Tone(2000, 70, 1).
		/// Note the actual member Tone instances are of type <see cref="Tone"/>.
		/// </summary>
		/// <param name="Tones"></param>
		public PolyTone(params object [] Tones)
		{		
			int i = 0;

			try
			{
				if( (0 == (Tones.Length % 3)) && (true == Tone.IsAudioToneSupported) ) 
				{
					ParamCount = Tones.Length;
					numTones = ParamCount / 3;
					ToneList = new Tone [numTones]; 
				}
				else
				{
					ArgsFaultToString(Tones.Length);
					throw new AudioToneException(NativeSdkError.ITC_ERROR, _LastResultMessage);						
				}

                _CurrentVolume = Tone.VOLUME.VERY_LOUD;

				i = 0;
				int j = 0;

				for( ; i<numTones; i++ )
				{
					// The exact type checks reject boxed values of other numeric types, for
					// example a long or a short, even when they are in range.
					if( ( Tones[j].GetType()   == typeof(Int32)) && ( Tones[j+1].GetType() == typeof(Int32) )
						&& ( ( Tones[j+2].GetType() == typeof(Tone.VOLUME)) || ( Tones[j+2].GetType() == typeof(Int32)) ) )
					{
						// Unboxing a boxed Tone.VOLUME as Int32 relies on the enum's int
						// underlying type.
						ToneList[i] = new Honeywell.Mobility.Device.Audio.Tone((Int32)Tones[j], (Int32)Tones[1+j], (Int32)Tones[2+j], 0);
					}
					else
					{
						string ExceptionCause;

						if( typeof(Int32) != Tones[j].GetType() )
						{
							ExceptionCause = "Pitch";
						}
						else if( typeof(Int32) != Tones[j+1].GetType() )
						{
							ExceptionCause = "Duration";
						}
						else if( (typeof(Int32) != Tones[j+2].GetType()) && ( typeof(Tone.VOLUME) != Tones[j+2].GetType() ) )
						{
							ExceptionCause = "Volume";
						}								
						else
						{
							ExceptionCause = "Unknown";
						}

						throw new ArgumentNullException(ExceptionCause, string.Format("Tone {0} has an invalid {1} value.",i+1,ExceptionCause));
					}
						
					j += 3;
				}
			}
			catch(NullReferenceException)
			{
				_LastResultMessage = string.Format("Tone {0} contains a null value.",i+1);
				FaultCleanup();

				if( EnableCtorExceptions )
					throw new NullReferenceException(_LastResultMessage);
			}
			catch(Exception E)
			{
				_LastResultMessage = E.Message;
				FaultCleanup();

				if( EnableCtorExceptions )
					throw E;
			}
		}


		/// <summary>
		/// Blocking call until each Tone in the PolyTone plays sequentially.  
		/// </summary>
		/// <returns>The SDK ITC_ success if the Tone successfully plays; otherwise a SDK ITC_ error.</returns>
		public int Play()
		{
            int NativeResult = NativeSdkError.ITC_SUCCESS;
			_LastResultMessage = NativeSdkError.MapToMessage(NativeResult);

			try
			{
				if( true == IsPlayable )
				{
					if( (Tone.VOLUME.MUTE != _CurrentVolume) && ( Tone.VOLUME.OFF != _CurrentVolume ) ) 
					{
                        foreach (Tone T in ToneList)
                        {
                            // Each tone blocks while it plays; the first failure is the result
                            // kept.
                            int ToneResult = T.Play();
                            if (!NativeSdkError.IsError(NativeResult))
                            {
                                NativeResult = ToneResult;
                            }
                        }
                    
						_LastResultMessage = NativeSdkError.MapToMessage(NativeResult);						
					}
				}
				else
				{					
                    NativeResult = NativeSdkError.ITC_FAIL;
					_LastResultMessage = "PolyTone is not playable due to empty Tone list";
				}
			}
			catch(Exception E)
			{
                NativeResult = NativeSdkError.ITC_ERROR;
				_LastResultMessage = E.Message;
				// A failure during playback empties the tone list, so every later Play reports
				// that it is not playable.
				FaultCleanup();

				if( _EnableExceptions )
					throw E;
			}

			return NativeResult;
		}


		private bool CheckArgs(int NumTones)
		{			
			return true;
		}

		private void ArgsFaultToString(int NumToneArgs)
		{
			// For example, 7 arguments leaves 1 extra, so the message reports 2 missing values.
			int Missing = NumToneArgs % 3;
			if( 0 != Missing )
				_LastResultMessage = string.Format("Missing {0} tone arguments (each tone must have 3 arguments : Pitch, Duration, Volume)", 3 - Missing);
			else if( false == Tone.IsAudioToneSupported)
			{
				_LastResultMessage = NativeSdkError.MapToMessage(NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED);
			}
			else
				_LastResultMessage = "Unknown fault";
		}


		private void FaultCleanup()
		{
			// Zeroing the count first makes IsPlayable false even if clearing the list fails
			// partway.
			ParamCount = numTones = 0;

			int i;

			try
			{
				if( null != ToneList)
				{
					for( i=0; i<ToneList.Length; i++)
						ToneList[i] = null;
				}

				ToneList = null;
			}
			catch(Exception)
			{
			}
		}



		#region Dispose
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public new void Dispose()
		{
		    Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose(bool disposing) executes in two distinct scenarios.
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method has been called by the
		/// runtime from inside the finalizer and you should not reference
		/// other objects. Only unmanaged resources can be disposed.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if(this.components != null)
				{
					components.Dispose();
				}
			}
			
			// Call the base class implementation.
			base.Dispose(disposing);
		}
		#endregion
	}
}
