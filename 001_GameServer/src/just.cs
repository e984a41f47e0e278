/// <summary>
/// A list element with its index, as Select((n, i) => ...) hands them on.
/// </summary>
public class just<TValue, TIndex> {
	public TValue Value { get; private set; }
	public TIndex Index { get; private set; }

	public just(TValue value, TIndex index) {
		Value = value;
		Index = index;
	}
}
