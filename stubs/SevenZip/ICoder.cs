using System;
using System.IO;

using SevenZip.CommandLineParser;

namespace SevenZip
{
	/// <summary>
	/// Both sizes are Int64 so that -1 can mean unknown; implementers must handle a negative value
	/// and not treat it as a byte count.
	/// </summary>
	public interface ICodeProgress
	{
		/// <summary>
		/// Callback progress.
		/// </summary>
		/// <param name="inSize">
		/// Input size. -1 if unknown.
		/// </param>
		/// <param name="outSize">
		/// Output size. -1 if unknown.
		/// </param>
		void SetProgress(Int64 inSize, Int64 outSize);
	};

	/// <summary>
	/// Provides the fields that represent properties idenitifiers for compressing.
	/// </summary>
	public interface ISetCoderProperties
	{
		/// <summary>
		/// propIDs and properties are parallel arrays, so the entry at each index of one pairs with
		/// the same index of the other.
		/// </summary>
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	};
	
	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(Stream outStream);
	}

	
	/// <summary>
	/// Provides the fields that represent properties idenitifiers for decompressing.
	/// </summary>
	public interface ISetDecoderProperties
	{
		/// <summary>
		/// Takes the raw property bytes written by WriteCoderProperties, so both sides must agree
		/// on their layout.
		/// </summary>
		void SetDecoderProperties(byte[] properties);
	}
}
