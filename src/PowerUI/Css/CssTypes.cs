/*
 * Enums for CSS property values: border style, text direction, display, alignment, overflow,
 * positioning, text clipping and decoration, value kinds, visibility and white space.
 */
namespace PowerUI.Css{
	
	public enum BorderStyle{
		Solid,
		Dashed
	}
	
	public enum DirectionType{
		RTL,
		LTR
	}
	
	public enum DisplayType{
		None,
		Block,
		Inline,
		InlineBlock,
		TableCell
	}
	
	public enum HorizontalAlignType{
		Left,
		Right,
		Center,
		Justify,
		End,
		Auto,
		Start
	}
	
	public enum OverflowType{
		Hidden,
		Visible,
		Auto,
		Scroll
	}
	
	public enum PositionType{
		Relative,
		Fixed,
		Absolute
	}
	
	public enum TextClipType{
		Fast,
		Clip
	}
	
	public enum TextLineType{
		None,
		Overline,
		Underline,
		StrikeThrough
	}
	
	/// <summary>
	/// Kinds a CSS value can hold, from pixel and percentage lengths to colors, rectangles, inherit
	/// and calc.
	/// </summary>
	public enum ValueType{
		Pixels,
		Percentage,
		Text,
		Color,
		Rectangle,
		Point,
		Boolean,
		Null,
		Degrees,
		Single,
		Inherit,
		Calc,
		Em
	}
	
	public enum VerticalAlignType{
		Top,
		Bottom,
		Middle
	}
	
	public enum VisibilityType{
		Hidden,
		Visible
	}
	
	public enum WhiteSpaceType{
		Normal,
		NoWrap
	}
	
}
