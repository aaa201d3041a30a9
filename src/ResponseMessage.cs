/*
 * Generic message and result code response; phoneVip, phone, verified and username stay null when
 * omitted, and verified is text rather than bool.
 */
using Newtonsoft.Json;

public class ResponseMessage
{
    public string message { get; set; }
    public int resultCode { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string phoneVip { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string phone { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string verified { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string username { get; set; }
}
