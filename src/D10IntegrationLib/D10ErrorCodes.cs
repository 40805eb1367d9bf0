/*
 * Numeric error codes carried by D10Exception; the TCP transport raises
 * FailedToOpenCommunicationLink for a missing client or exhausted send retries, and
 * CancellationRequestByRequest on cancellation.
 */
namespace D10IntegrationLib
{
    public enum D10ErrorCodes
    {
        Success = 0,
        FailedToOpenCommunicationLink = 1,
        CouldNotGetExpectedMessageFromPos = 2,
        D10FlowDidNotFinishedSuccessfully = 3,
        PriceFieldFormatError = 4,
        EotError = 5,
        AckTimeoutError = 6,
        MsgTimeoutError = 7,
        PaymentFailed = 8,
        RrnCanNotBeEmpty = 9,
        RrnMustBeUnique = 10,
        RrnDoesNotExist = 11,
        FinancialStatusOfTransactionCanNotBeDetermined = 12,
        /// <summary>
        /// Values are explicit and 13 is not assigned, so codes jump from 12 to 14.
        /// </summary>
        UnexpectedQueryTransactionResponse = 14,
        ErrThereIsAOngoingRequest = 15,
        PriceIsMustError = 16,
        RequestMissingOrIncorrectField = 17,
        UnexpectedReversalResponse = 18,
        CancellationRequestByRequest = 19,
        FrameError = 20,
        ReceiveFrameError = 21,
        UndefinedData = 22,
        CouldNotGetExpectedTagFromPos = 23,
        SystemError = 96
    }
}
