/*
 * Login response; isOfflineChannel, token and errorCode may be absent, leaving null, null and 0
 * respectively.
 */
using Newtonsoft.Json;

public class ResponseLoginByUserNamePassword
{
    public string message { get; set; }
    public int resultCode { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string isOfflineChannel {  get; set; }
    [JsonProperty(Required = Required.Default)]
    public string token  { get; set; }
    [JsonProperty(Required = Required.Default)]
    public int errorCode { get; set; }
}
