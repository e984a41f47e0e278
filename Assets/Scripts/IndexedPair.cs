/// <summary>
/// A value with its rank in a sequence.
/// </summary>
public class IndexedPair<TIndex, TValue> {
	public TIndex Index { get; private set; }
	public TValue Value { get; private set; }

	public IndexedPair(TIndex index, TValue value) {
		Index = index;
		Value = value;
	}
}
