namespace JsonFx.Json
{
    public interface IDataReaderProvider
    {
        /// <summary>
        /// Gets deserializer for content-type based on settings this was created with.
        /// If not found falls back on default content-type settings.
        /// </summary>
        /// <remarks>
        /// Any charset specified on field-value is automatically stripped before find.
        /// </remarks>
        IDataReader Find(string contentTypeHeader);
    }
}
