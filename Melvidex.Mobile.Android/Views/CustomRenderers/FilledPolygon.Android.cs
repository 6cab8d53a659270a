/*
 * Draws a filled shape on Android for the shared FilledPolygon element. The renderer creates one
 * FilledPolygonView whenever a new element is attached. That view fills a four-sided area in the
 * element's Color. The area's top edge slopes from 40 dp down the left side up to the top-right
 * corner.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class FilledPolygonRenderer : ViewRenderer<FilledPolygon, FilledPolygonView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<FilledPolygon> e)
		{
			base.OnElementChanged (e);
			if (e.NewElement != null)
			{
				// The view keeps the element itself, not a copy of its color, so every OnDraw
				// reads whatever Color the element holds at that moment.
				SetNativeControl(new FilledPolygonView(Context, e.NewElement));
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout (changed, l, t, r, b);
		}
	}

	public class FilledPolygonView : global::Android.Views.View
	{
		FilledPolygon _parent;

		public FilledPolygonView(Context context, FilledPolygon parent) : base(context)
		{
			_parent = parent;

		}

	    protected override void OnDraw(Canvas canvas)
	    {
	        var parent = _parent;
	        // The corners run from the left edge 40 dp below the top, to the top-right,
	        // bottom-right and bottom-left corners. The first point is repeated to close the
	        // outline. For example, on a 300 by 200 px canvas where 40 dp converts to 120 px, the
	        // top edge runs from (0,120) to (300,0).
	        PointF[] points =
	        {
	            new PointF(0, AndroidConverters.ConvertDPToPixels(40)),
	            new PointF(@canvas.Width, 0),
	            new PointF(@canvas.Width,
	                @canvas.Height),
	            new PointF(0, @canvas.Height),
	            new PointF(0, AndroidConverters.ConvertDPToPixels(40)),
	        };

	        base.OnDraw(canvas);
	        if (points.Length > 0)
	        {
	            Path path = new Path();
	            path.MoveTo(points[0].X, points[0].Y);
	            for (int index = 1; index < points.Length; index++)
	            {
	                path.LineTo(points[index].X, points[index].Y);
	            }

	            var paint = new Paint
	            {
	                Color = parent.Color.ToAndroid(),
	                AntiAlias = true
	            };
	            // Fill style paints the enclosed area instead of stroking only the outline.
	            paint.SetStyle(Paint.Style.Fill);
	            canvas.DrawPath(path, paint);
	        }

	    }
	}
}
