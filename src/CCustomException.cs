/*
 * Exception type that carries a numeric ErrorID, a source string, a message and a parameter array,
 * and reports exMessage and exSource through the standard Message and Source properties instead of
 * the base values. GetObjectData and the protected constructor write and read the same four names,
 * so these fields survive serialization; both lists must change together. ToString joins source,
 * message and stack trace with line breaks.
 */
using System;
using System.Runtime.Serialization;
using System.Resources;



namespace ixlaDor
{
    [Serializable()]
    public class CCustomException : Exception, ISerializable
    {
        public uint ErrorID;
        public string exMessage;
        public string exSource;
        public string[] exParameter;
        private const int ParametersNumber = 5;

        public CCustomException()
        {
            ErrorID = 0x0;
            exMessage = string.Empty;
            exSource = string.Empty;
            // Five empty slots, so exParameter.Length > 0 still holds when CustomExceptionHandler
            // formats the message.
            exParameter = new String[ParametersNumber];
        }

        public CCustomException(string _message)
            :
            base(_message)
        {
            ErrorID = 0x0;
            exMessage = _message;
            exSource = string.Empty;
            exParameter = new String[ParametersNumber];
        }

        public CCustomException(string _message, Exception innerException)
            :
            base(_message, innerException)
        {
            ErrorID = 0x0;
            exMessage = _message;
            exSource = string.Empty;
            exParameter = new String[ParametersNumber];
        }

        public CCustomException(uint errorId, string _source, string _message)
            :
            base(_message)
        {
            ErrorID = errorId;
            exSource = _source;
            exMessage = _message;
            exParameter = new String[ParametersNumber];
        }

        public CCustomException(uint errorId, string _source, string _message, string[] _parameter)
            :
            base(_message)
        {
            ErrorID = errorId;
            exSource = _source;
            exMessage = _message;
            // The caller's array reference is stored as given, with no size check against
            // ParametersNumber.
            exParameter = _parameter;
        }

        protected CCustomException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match those in GetObjectData; a missing key throws
            // SerializationException.
            ErrorID = info.GetUInt32("ErrorID");
            exSource = info.GetString("exSource");
            exMessage = info.GetString("exMessage");
            exParameter = (string[])info.GetValue("exParameter", typeof(string[]));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ErrorID", ErrorID);
            info.AddValue("exSource", exSource);
            info.AddValue("exMessage", exMessage);
            info.AddValue("exParameter", exParameter);
        }

        public static bool IsCCustomException(Exception ex)
        {
            // A plain type test, so null gives false.
            return ex is CCustomException;
        }

        #region for Exception

        public override string StackTrace
        {
            get
            {
                return base.StackTrace;
            }
        }

        public override System.Collections.IDictionary Data
        {
            get
            {
                return base.Data;
            }
        }

        public override string Message
        {
            get
            {
                // Returns the field rather than base.Message, so the parameterless constructor
                // yields an empty message.
                return exMessage;
            }
        }

        public override string Source
        {
            get
            {
                // Setting Source updates exSource, which ToString and serialization also use.
                return exSource;
            }

            set
            {
                exSource = value;
            }
        }

        public override string ToString()
        {
            // Unlike the base ToString, this leaves out the type name and the inner exception.
            string info = exSource + "\r\n" +
                exMessage + "\r\n" +
                StackTrace;
            return info;
        }
        #endregion


    }


}
