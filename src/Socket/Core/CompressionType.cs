namespace Socket.Core
{
	/// <summary>
	/// The byte base type lets this value fit in a single header byte; No is zero, the default.
	/// </summary>
	public enum CompressionType : byte
	{
		/// <summary>
		/// 不压缩
		/// </summary>
		No,
		/// <summary>
		/// gzip压缩(DeflateStream)
		/// </summary>
		Gzip
	}
}
