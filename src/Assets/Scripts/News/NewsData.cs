/*
 * Holds one news entry read from a JSON token; link comes from "url" and pictureURL comes from
 * "preview".
 */
using Newtonsoft.Json.Linq;

public class NewsData {
    public int    id;
    public string title;
    public string buttonTitle;
    public string target;
    public string link;
    public string pictureURL;

    public NewsData(JToken token) {
        id          = (int) token["id"];
        title       = (string) token["title"];
        buttonTitle = (string) token["buttonTitle"];
        target      = (string) token["target"];
        link        = (string) token["url"];
        pictureURL  = (string) token["preview"];
    }
}
