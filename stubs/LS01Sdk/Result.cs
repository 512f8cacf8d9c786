// Stands in for LS01.sdk.definition.Result<T>, the light-curtain SDK's result wrapper: an error code (0 = success), its message and the value.
namespace LS01.sdk.definition
{
    public class Result<T>
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public T Value { get; set; }
    }
}
