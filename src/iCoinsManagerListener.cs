
/// <summary>
/// Single-method callback contract; onCoinsChanged hands implementers no value.
/// </summary>
public interface iCoinsManagerListener {
	void onCoinsChanged();
}
