/*
 * Outcome code and text. Create fills both from a D10ErrorCodes value, and callers compare
 * ResultCode with D10ErrorCodes.Success.ToInt().
 */
namespace D10IntegrationLib
{
    public class Result
    {
        public int ResultCode { get; set; }
        public string ResultDesc { get; set; }

        public static Result Create(D10ErrorCodes errorCode)
        {
            return new Result()
            {
                ResultCode = errorCode.ToInt()
                ,
                ResultDesc = errorCode.GetDescription()
            };
        }
    }
}
