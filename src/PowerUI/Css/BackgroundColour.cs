using UnityEngine;
using Nitro;

namespace PowerUI.Css{
	public class BackgroundColour:DisplayableProperty{
		
		/// <summary>The raw colour that this element is set to have.</summary>
		public Color BaseColour;
		/// <summary>The colour that this element is actually set to have (its colour * its ColorOverlay).</summary>
		public Color BackingColour;
		
		
		public BackgroundColour(Element element):base(element){}
		
		/// <summary>Re-render this style property only.</summary>
		public override void SetOverlayColour(Color colour){
			// Color multiplication is per channel. For example, base (1,0.5,0,1) with overlay
			// (0.5,0.5,0.5,1) gives (0.5,0.25,0,1).
			BackingColour=BaseColour*colour;
			// Re-paint:
			RequestPaint();
		}
		
		/// <summary>Re-render the colour only.</summary>
		public override void Paint(){
			
			if(FirstBlock==null){
				// Not invisible but nothing to paint now.
				return;
			}
			
			// Paint:
			FirstBlock.SetColour(BackingColour);
			FirstBlock.Paint();
		}
		
		protected override void Layout(){
			
			Renderman renderer=Element.Document.Renderer;
			
			// Get css style:
			ComputedStyle style=Element.Style.Computed;
			
			// Set up dimensions:
			int width=style.PaddedWidth;
			// The padded size and border-shifted origin make the colour cover the padding but not
			// the border.
			int height=style.PaddedHeight;
			
			// Metrics:
			int y=style.OffsetTop+style.BorderTop;
			int x=style.OffsetLeft+style.BorderLeft;
			
			// No block is added when the area is off-screen, and Paint returns early while
			// FirstBlock is null.
			if(renderer.IsInvisible(x,y,width,height)){
				// Don't display
				return;
			}
			
			// Add it:
			Add();
			
			FirstBlock.SetSolidColourUV();
			FirstBlock.SetColour(BackingColour);

			FirstBlock.SetClipped(renderer.ClippingBoundary,new BoxRegion(
				 x,
				 y,
				 width,
				 height
			),renderer,style.ZIndex-0.006F);

		}
		
	}
	
}
