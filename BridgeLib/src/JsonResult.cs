using System.Text.Json;

namespace Zalmenia.Framework.Core.Lib.Option
{
    /// <summary>
    /// What every Bridge call returns; ToString gives it as JSON for the front end.
    /// </summary>
    public class JsonResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        public static JsonResult Ok(object data = null)
        {
            return new JsonResult { Success = true, Data = data };
        }

        public static JsonResult Fail(string message)
        {
            return new JsonResult { Success = false, Message = message };
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }
}
