namespace SevenZip
{
	public enum CoderPropID
	{
		/// <summary>
		/// Members take implicit values from 0 in order, so reordering changes every ID after the
		/// change.
		/// </summary>
		DefaultProp,
		DictionarySize,
		UsedMemorySize,
		Order,
		BlockSize,
		PosStateBits,
		LitContextBits,
		LitPosBits,
		NumFastBytes,
		MatchFinder,
		MatchFinderCycles,
		NumPasses,
		Algorithm,
		NumThreads,
		EndMarker
	}
}
