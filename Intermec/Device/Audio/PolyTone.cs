using System;
using System.ComponentModel;

namespace Intermec.Device.Audio
{
	/// <summary>
	/// PolyTone class
	/// </summary>
    public class PolyTone : System.ComponentModel.Component
    {
        #region Private

        /// <summary>
        /// These codes match the ones in Tone; NativeSdkError maps them to messages.
        /// </summary>
        private const int RESULT_SUCCESS = NativeSdkError.ITC_SUCCESS;
        private const int RESULT_NOT_SUPPORTED = NativeSdkError.ITC_ERROR_FUNCTION_NOT_SUPPORTED;
        private const int RESULT_TONE_FAILED = NativeSdkError.ITC_ERROR;
        private const int RESULT_NOT_PLAYABLE = NativeSdkError.ITC_FAIL;

        private System.ComponentModel.Container components;
        private string _LastResultMessage = "Success";

        private Tone.VOLUME _CurrentVolume;
        private Tone.VOLUME _RestoreVolume;

        Tone[] ToneList;

        #endregion
		#region Public 

        /// <summary>
        /// When set, constructor failures are rethrown to the caller
        /// </summary>
        public static bool EnableCtorExceptions;

		/// <summary>
		/// Class wrapper around enumeration for visibility
		/// </summary>
		public enum VOLUME
		{
			OFF = 0,
			LOW = 1,
			NORMAL = 2,
			LOUD = 3,
			VERY_LOUD = 4,
			MUTE = 286331154,
			UNMUTE = 286331155,
			CURRENT_CFG_VOL = 572662306
		}

        #endregion

        #region Properties
		/// <summary>
		/// String reporting the performance of the last method called
		/// </summary>
		public string LastResultMessage { get { return _LastResultMessage; } }

        /// <summary>
        /// Gets the number of tones in the PolyTone
        /// </summary>
        public int Count { get { return numTones; } }

        /// <summary>
        /// Returns whether the PolyTone has elements that can be played
        /// </summary>
        public bool IsPlayable
        {
            get
            {
                if (numTones == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool EnableExceptions
        {
            get { return _EnableExceptions; }
            set { _EnableExceptions = value; }
        }

        public VOLUME CurrentVolume
        {
            // The cast relies on PolyTone.VOLUME and Tone.VOLUME having the same numeric values;
            // keep the two enums in step.
            get { return (VOLUME)_CurrentVolume; }
            set
            {
                bool ForwardToTone;
                // MUTE and UNMUTE clamp to VERY_LOUD here, which is why the checks below compare
                // the raw value and not FilteredVol.
                Tone.VOLUME FilteredVol = Tone.FilterVolume((Tone.VOLUME)value);

                if (VOLUME.UNMUTE == value)
                {
                    // As in Tone, UNMUTE copies the saved volume back only while muted.
                    if (Tone.VOLUME.MUTE == _CurrentVolume)
                    {
                        _CurrentVolume = _RestoreVolume;
                    }
                    ForwardToTone = false;
                }
                else if (VOLUME.MUTE == value)
                {
                    ForwardToTone = false;
                    if (Tone.VOLUME.MUTE != _CurrentVolume)
                    {
                        _RestoreVolume = _CurrentVolume;
                        _CurrentVolume = Tone.VOLUME.MUTE;
                    }
                }
                else if (Tone.VOLUME.MUTE == _CurrentVolume)
                {
                    // A level set while muted is only saved for the next UNMUTE, but it is still
                    // passed on to the tones. Playback stays silent because Play checks the
                    // PolyTone's own mute.
                    _RestoreVolume = FilteredVol;
                    ForwardToTone = true;
                }
                else
                {
                    _CurrentVolume = FilteredVol;
                    _RestoreVolume = FilteredVol;
                    ForwardToTone = true;
                }
                // ToneList is null when a constructor failed, so nothing is forwarded then.
                if (ForwardToTone && ToneList != null)
                {
                    foreach (Tone Tn in ToneList)
                    {
                        Tn.CurrentVolume = FilteredVol;
                    }
                }
            }
        }
        #endregion

        #region Public

        #region Constructors
		/// <summary>
		/// Create a PolyTone object with  two default Tone objects
		/// </summary>
		public PolyTone()
		{
            // Flat pitch, duration, volume triplets: two tones, each 70 long at the physical
            // volume 4.
            int[] InitParams = {800, 70, 4, 1400, 70, 4};
            try
            {
                if (Tone.IsAudioToneSupported)
                {
                    // Example: 6 values give 6 / 3 = 2 tones.
                    ParamCount = InitParams.Length;
                    numTones = ParamCount / 3;
                    ToneList = new Tone[numTones];
                }
                else
                {
                    // Checked before any Tone is built, so an unsupported device never reaches the
                    // native tone call from here.
                    _LastResultMessage = "Missing audio library or associated dependents.";
                    throw new AudioToneException(RESULT_TONE_FAILED, _LastResultMessage);
                }

                _CurrentVolume = Tone.VOLUME.VERY_LOUD;
                int TnCntr = 0;
                int j = 0;
                while (TnCntr < numTones)
                {
                    // The internal constructor with the extra argument marks a tone whose physical
                    // volume maps to OFF as silent, so it rests instead of sounding.
                    ToneList[TnCntr] = new Tone(InitParams[j], InitParams[1 + j], InitParams[2 + j], 0);
                    TnCntr++;
                    j += 3;
                }
            }
            catch (System.Exception exc)
            {
                // On any failure the object is left empty (Count 0), so later Play calls return
                // the not-playable code rather than failing.
                _LastResultMessage = exc.Message;
                FaultCleanup();
                if (EnableCtorExceptions)
                {
                    throw exc;
                }
            }
		}

		/// <summary>
		/// This constructor takes in an unlimited number of tones as parameters.<br></br>
        /// Each tone defined expected to have a group of Pitch, Duration, Volume defined to support<br></br>
        /// three arguments for each tone.  It returns a single polytone that is a combination of all the<br></br>
        /// tones defined.
		/// </summary>
        /// <param name="Tones">Triplets describing music tones (pitch,duration,volume)</param>
        /// <exception cref="AudioToneException">If the constructor fails and EnableCtorExceptions is set, the exception is thrown</exception>
        /// <remarks>
        /// NOTES<br></br>
        /// Each parameter must be a set of three values, even if those values are the same as the three preceding values<br></br>
        /// 
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if the number of arguments is not a multiple of 3 or audio tones
        ///     are not supported, when EnableCtorExceptions is set<br></br>
        /// </remarks>
        public PolyTone(params int[] Tones)
        {
            try
            {
                // Both rules are checked together, and ArgsFaultToString works out afterwards
                // which one failed for the message.
                if ((Tones.Length % 3 == 0) && Tone.IsAudioToneSupported)
                {
                    ParamCount = Tones.Length;
                    numTones = ParamCount / 3;
                    ToneList = new Tone[numTones];
                }
                else
                {
                    ArgsFaultToString(Tones.Length);
                    throw new AudioToneException(RESULT_TONE_FAILED, _LastResultMessage);
                }

                _CurrentVolume = Tone.VOLUME.VERY_LOUD;

                int TnCntr = 0;
                int j = 0;
                while (TnCntr < numTones)
                {
                    // j advances by 3 per tone, so tone n reads elements 3n, 3n+1 and 3n+2.
                    ToneList[TnCntr] = new Tone(Tones[j], Tones[1 + j], Tones[2 + j], 0);
                    TnCntr++;
                    j += 3;
                }
            }
            catch (System.Exception exc)
            {
                _LastResultMessage = exc.Message;
                FaultCleanup();
                if (EnableCtorExceptions)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// This constructor takes in an unlimited number of tones as parameters.<br></br>
        /// Each tone defined expected to have a group of Pitch, Duration, Volume defined to support<br></br>
        /// three arguments for each tone.  It returns a single polytone that is a combination of all the<br></br>
        /// tones defined.
        /// </summary>
        /// <param name="Tones">Triplets describing music tones (pitch,duration,volume)</param>
        /// <exception cref="AudioToneException">If the constructor fails and EnableCtorExceptions is set, the exception is thrown</exception>
        /// <remarks>
        /// NOTES<br></br>
        /// Each parameter must be a set of three values, even if those values are the same as the three preceding values<br></br>
        /// 
        /// EXCEPTIONS<br></br>
        ///     Throws AudioToneException if the number of arguments is not a multiple of 3 or audio tones
        ///     are not supported, when EnableCtorExceptions is set<br></br>
        /// </remarks>
        public PolyTone(params Object[] Tones)
        {
            // Declared outside the try so the null handler below can report which tone it was on.
            int TnCntr = 0;
            try
            {
                if ((Tones.Length % 3 == 0) && Tone.IsAudioToneSupported)
                {
                    ParamCount = Tones.Length;
                    numTones = ParamCount / 3;
                    ToneList = new Tone[numTones];
                }
                else
                {
                    ArgsFaultToString(Tones.Length);
                    throw new AudioToneException(RESULT_TONE_FAILED, _LastResultMessage);
                }

                _CurrentVolume = Tone.VOLUME.VERY_LOUD;

                TnCntr = 0;
                int j = 0;
                while (TnCntr < numTones)
                {
                    // A boxed value's GetType is its exact type, so a long, a short or a
                    // PolyTone.VOLUME in the pitch, duration or volume slot does not pass this
                    // test.
                    if ((Tones[j].GetType() == typeof(int))
                            && (Tones[j+1].GetType() == typeof(int))
                            && (Tones[j+2].GetType() == typeof(Tone.VOLUME) || Tones[j+2].GetType() == typeof(int)))
                    {
                        ToneList[TnCntr] = new Tone((int)Tones[j], (int)Tones[1 + j], (int)Tones[2 + j], 0);
                    }
                    else
                    {
                        string FaultyItem;
                        if (Tones[j].GetType() != typeof(int))
                        {
                            FaultyItem = "Pitch";
                        }
                        else if (Tones[j + 1].GetType() != typeof(int))
                        {
                            FaultyItem = "Duration";
                        }
                        else if ((Tones[j + 2].GetType() != typeof(int))
                                && (Tones[j + 2].GetType() != typeof(Tone.VOLUME)))
                        {
                            FaultyItem = "Volume";
                        }
                        else
                        {
                            FaultyItem = "Unknown";
                        }
                        // Tones are numbered from 1 in the message.
                        throw new System.ArgumentNullException(FaultyItem, string.Format("Tone {0} has an invalid {1} value.", TnCntr+1, FaultyItem));
                    }
                    TnCntr++;
                    j += 3;
                }
            }
            catch (System.NullReferenceException)
            {
                // A null element makes GetType throw, and it lands here; the tone number is the
                // one being built at the time.
                _LastResultMessage = string.Format("Tone {0} contains a null value.", TnCntr + 1);
                FaultCleanup();
                if (EnableCtorExceptions)
                {
                    throw new System.NullReferenceException(_LastResultMessage);
                }
            }

            catch (System.Exception exc)
            {
                _LastResultMessage = exc.Message;
                FaultCleanup();
                if (EnableCtorExceptions)
                {
                    throw exc;
                }
            }
        }
        #endregion // Constructors

        #region Play functions

        /// <summary>
        /// This method plays the tones that are queued up within this class
        /// </summary>
        /// <returns>
        /// "Success" or diagnostic SDK result code<br></br>
        /// </returns>
        /// <remarks>
        /// Uses the Tone Play to play each of the queued tones in turn<br></br>
        /// <br></br>
        /// Example code:<br></br>
        /// <code>ResultSingle = toneC.Play();</code><br></br>
        /// <br></br>
        /// EXCEPTIONS<br></br>
        ///     Rethrows the exception of a failing tone if EnableExceptions is set.<br></br>
        /// </remarks>
        public int Play()
        {
            // Stays the success code when the PolyTone is muted or OFF, so a muted Play returns
            // success at once without any delay.
            int ResultSingle = RESULT_SUCCESS;
            _LastResultMessage = NativeSdkError.MapToMessage(ResultSingle);

            try
            {
                if (IsPlayable)
                {
                    // Mute is kept only here, not pushed to the tones, which keep their own
                    // volumes for when the PolyTone is unmuted.
                    if ((Tone.VOLUME.MUTE != _CurrentVolume) && (Tone.VOLUME.OFF != _CurrentVolume))
                    {
                        foreach (Tone Tn in ToneList)
                        {
                            // Every tone is played, and the first error result is the one kept.
                            int TnResult = Tn.Play();
                            if (!Tone.IsResultError(ResultSingle))
                            {
                                ResultSingle = TnResult;
                            }
                        }
                        _LastResultMessage = NativeSdkError.MapToMessage(ResultSingle);
                    }
                }
                else
                {
                    ResultSingle = RESULT_NOT_PLAYABLE;
                    _LastResultMessage = "PolyTone is not playable due to empty Tone list";
                }
            }
            catch (System.Exception exc)
            {
                // Clearing the list on a failed play means this PolyTone cannot be played again.
                ResultSingle = RESULT_TONE_FAILED;
                _LastResultMessage = exc.Message;
                FaultCleanup();
                if (_EnableExceptions)
                {
                    throw exc;
                }
            }
            return ResultSingle;
        }
        #endregion

        #endregion // Public
        #region Private

        #region Helpers

        private bool CheckArgs(int NumTones)
        {
            bool IsOK = true;

            return IsOK;
        }

        private void ArgsFaultToString(int NumToneArgs)
        {
            // Example: 7 arguments give 7 % 3 = 1, so the message reports 3 - 1 = 2 missing
            // arguments.
            int NumMissingArgs = NumToneArgs % 3;

            if (0 != NumMissingArgs) 
            {
                _LastResultMessage = string.Format("Missing {0} tone arguments (each tone must have 3 arguments : Pitch, Duration, Volume)",
                        3 - NumMissingArgs);
            }
            else if (!Tone.IsAudioToneSupported)
            {
                _LastResultMessage = NativeSdkError.MapToMessage(RESULT_NOT_SUPPORTED);
            }
            else
            {
                _LastResultMessage = "Unknown fault";
            }
        }

        private void FaultCleanup()
        {
            // Count and IsPlayable read numTones, so zeroing it first makes the object unplayable
            // even if clearing the list below were to fail.
            ParamCount = numTones = 0;
            try
            {
                if (ToneList != null)
                {
                    for (int j = 0; j < ToneList.Length; j++)
                    {
                        ToneList[j] = null;
                    }
                }
                ToneList = null;
            }
            catch (System.Exception) { }
        }
        #endregion // Helpers
        #region Member Variables

        private bool _EnableExceptions;
        private int ParamCount;
        private int numTones;
        #endregion // Member Variables
        #region Virtuals
        /// <summary>
        /// Release all resources used by the polytone.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up any resources being used.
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
            base.Dispose(disposing);
        }
        #endregion // Virtuals
		#endregion // Private
	}
}
