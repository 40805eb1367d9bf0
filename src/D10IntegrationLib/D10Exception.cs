/*
 * Exception that carries a D10ErrorCodes value along with its message. D10OperationMethod catches
 * it and copies ErrorCode into the response Result; any other exception type becomes SystemError
 * there instead.
 */
using System;

namespace D10IntegrationLib
{
    public class D10Exception : Exception
    {
        public D10ErrorCodes ErrorCode { get; }

        public string ErrorMessage { get; }

        public D10Exception(D10ErrorCodes errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public D10Exception(D10ErrorCodes errorCode, string errorMessage, Exception innerException) : base(errorMessage, innerException)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }
}
