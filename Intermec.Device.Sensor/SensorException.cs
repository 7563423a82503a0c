/*
 * Defines an exception for sensor errors that carries only a message string.
 */
using System;
using System.Windows.Forms;

namespace Intermec.Device
{
    public class SensorException : System.Exception
    {
        public SensorException(string Message) : base(Message) { }
    }
}
