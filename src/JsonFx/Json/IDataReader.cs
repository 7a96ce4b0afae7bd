using System;
using System.IO;

namespace JsonFx.Json
{
    /// <summary>
    /// /content-type specific deserialization (from <see cref="TextReader"/>)
    /// </summary>
    public interface IDataReader
    {
        /// <summary>
        /// Gets the content-type used to identify this deserializer
        /// </summary>
        string ContentType
        {
            get;
        }

        /// <summary>
        /// Deserialize from input data
        /// </summary>
        /// <exception cref="DataDeserializationException">
        /// Thrown when data is malformed and cannot be deserialized as given type.
        /// </exception>
        object Deserialize(TextReader input, Type data);
    }
}
