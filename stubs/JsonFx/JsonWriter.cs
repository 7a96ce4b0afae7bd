// Stand-in for JsonFx.Json's JsonWriter (the JsonFx library is not rebuilt here): writes an object
// graph as JSON text to its output, handing the work on to Json.NET.
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		readonly TextWriter output;

		public JsonWriter(TextWriter output)
		{
			this.output = output;
		}

		public JsonWriter(StringBuilder output) : this(new StringWriter(output)) { }

		public void Write(object value)
		{
			output.Write(JsonConvert.SerializeObject(value));
			output.Flush();
		}
	}
}
