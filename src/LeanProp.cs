/// <summary>
/// Common properties that can be tweened
/// </summary>
public enum LeanProp {
		/// <summary>
		/// Values follow declaration order from 0 to 9; position is the default value.
		/// </summary>
		position,
		localPosition,
		x,
		y,
		z,
		localX,
		localY,
		localZ,
		scale,
		color
}
