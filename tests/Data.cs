using System.Linq;
using System.Text.Json.Nodes;

namespace Tests
{
    /// <summary>Changes to the server stand-in's data file for one test.</summary>
    public static class Data
    {
        public static void Config(JsonObject data, string key, JsonNode value)
        {
            JsonNode item = data["game_config"].AsArray().First(x => (string)x["config_key"] == key);
            item["config_val"] = value;
        }
    }
}
