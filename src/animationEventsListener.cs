
/// <summary>
/// Told by the popup frames (ropes, dragon) when their slide-out ends, with the tag the popup gave.
/// </summary>
public interface animationEventsListener {
	void onAnimationComplete(int tag);
}
