/*
 * Scrolls one line of text sideways inside a clipped Canvas by animating Canvas.Left of a
 * TextBlock the control builds itself. StartAnimation rebuilds the TextBlock and a keyframe
 * storyboard. It runs when the hosting screen's state changes and when Text, ScrollMode or
 * PixelsPerSecond change. Text mode holds at the left edge, scrolls until the text end plus a
 * margin reaches the right edge, then holds again. Ticker mode runs the text from the right edge
 * until it is fully past the left edge. Each time the storyboard completes, a counter goes up, a
 * Finished routed event is raised and the storyboard begins again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Screens.Controls
{
	/// <summary>
	/// Text is the content property, so text written between the element's XAML tags sets Text.
	/// Each animation rebuild clears the children and adds a single new TextBlock.
	/// </summary>
	[ContentProperty("Text")]
	public class ScrollingTextElement : Canvas, IScreensElement
	{
		#region enums
		public enum ScrollModes
		{
			Text,
			Ticker
		}
		#endregion
		#region fields
		/// <summary>
		/// Storyboard of the running scroll. It is null when stopped, and also when the text fits
		/// and no animation is built.
		/// </summary>
		private Storyboard? storyboard;
		private string? _xamlFilename;

		private Thread? thread;
		private double currentX;
		private double textWidth;
		private double renderWidth;
		private FrameworkElement? animatedElement;
		private int currentPixelsPerSecond;
		private ScrollModes currentScrollMode;
		/// <summary>
		/// Length of the hold before a Text-mode scroll starts and again after it ends.
		/// </summary>
		private TimeSpan initialDelay = TimeSpan.FromSeconds(5);
		/// <summary>
		/// Extra pixels the text travels in Text mode past the point where its end meets the right
		/// edge, leaving a gap after the last character.
		/// </summary>
		private int offsetWidth = 20;
		/// <summary>
		/// Counts completed passes since construction and is sent with each Finished event;
		/// rebuilding the animation does not reset it.
		/// </summary>
		private int finishedCount = 0;
		#endregion
		#region ctor
		public ScrollingTextElement()
		{
			// Clips the TextBlock to the canvas, so the parts scrolled outside its bounds are
			// hidden.
			ClipToBounds = true;
		}
		#endregion
		/// <summary>
		/// Completes synchronously despite the async signature. Preview and OnAir both rebuild the
		/// scroll and restart it from its beginning, None stops it, and any other state leaves it
		/// as it is.
		/// </summary>
		public async Task OnStateChangedAsync(States previous, States current)
		{
			if (current == States.Preview)
			{
				StartAnimation();
			}
			else if (current == States.OnAir)
			{
				StartAnimation();
			}
			else if (current == States.None)
			{
				StopAnimation();
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string? XamlFilename
		{
			get { return _xamlFilename; }
			set { _xamlFilename = value; }
		}
		/// <summary>
		/// AddOwner makes this the same routed event as BaseWindow.FinishedEvent, so handlers for
		/// that event also receive it from this element.
		/// </summary>
		public static readonly RoutedEvent FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(ScrollingTextElement));
		// https://www.creativosonline.org/leer/creartextoscurrente-winphotoeditor-en/
		// https://www.codeproject.com/Articles/40843/Making-marquee-and-scrolling-text-in-WPF
		#region protected functions
		private void StartAnimation()
		{
			StartAnimationUsingAnimations();
		}
		private void StopAnimation()
		{
			StopAnimationUsingAnimations();
			StopAnimationUsingThreads();
		}
		private void StopAnimationUsingThreads()
		{
			if (thread != null)
			{
				thread.Abort();
				thread = null;
			}
		}
		private void OnThread()
		{
			var previousTime = DateTime.Now;
			Action action = OnThreadIteration;
			while (true)
			{
				try
				{
					var nowTime = DateTime.Now;
					var differenceTime = nowTime.Subtract(previousTime);
					if (currentX == int.MinValue)
					{
						if (currentScrollMode == ScrollModes.Ticker)
						{
							currentX = renderWidth;
						}
						else if (currentScrollMode == ScrollModes.Text)
						{
							currentX = 0;
							Thread.Sleep(initialDelay);
						}
					}
					currentX -= currentPixelsPerSecond * differenceTime.TotalSeconds;
					Dispatcher.Invoke(action);
					if (currentScrollMode == ScrollModes.Ticker)
					{
						if (Math.Abs(currentX) > textWidth)
						{
							currentX = renderWidth;
						}
					}
					else if (currentScrollMode == ScrollModes.Text)
					{
						if (currentX != int.MinValue)
						{
							if (Math.Abs(currentX) > Math.Abs(renderWidth - (textWidth + offsetWidth)))
							{
								finishedCount += 1;
								// Finished Marken
								Dispatcher.BeginInvoke(() =>
								{
								});
								Thread.Sleep(initialDelay);
								currentX = 0;
								Dispatcher.Invoke(action);
								Thread.Sleep(initialDelay);
							}
						}
					}
					previousTime = DateTime.Now;
				}
				catch (ThreadAbortException)
				{
					break;
				}
				Thread.Sleep(10);
			}
		}
		private void OnThreadIteration()
		{
			//Animated_Marken
			SetLeft(animatedElement, currentX);
		}
		/// <summary>
		/// Rebuilds the scroll from the current property values. A new TextBlock copies the text,
		/// brushes and font settings and is centred vertically. It gets a Canvas.Left animation
		/// only when its measured width exceeds the available width.
		/// </summary>
		private void StartAnimationUsingAnimations()
		{
			// Stops the previous storyboard before its TextBlock is removed below, so the old
			// animation does not keep running.
			if (storyboard != null)
			{
				StopAnimation();
			}
			var textBlock = new TextBlock()
			{
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center,
				Text = Text,
				Foreground = Foreground,
				Background = Background,
				FontSize = FontSize,
				FontFamily = FontFamily,
				FontStyle = FontStyle,
				FontWeight = FontWeight,
			};
			Children.Clear();
			Children.Add(textBlock);
			// Width is NaN unless set explicitly, and then the laid-out size is used. That size is
			// zero before the first layout pass, so any text with a positive measured width counts
			// as too wide.
			var width = !double.IsNaN(Width) ? Width : RenderSize.Width;
			var height = !double.IsNaN(Height) ? Height : RenderSize.Height;
			// Measured with the same font family, style, weight and size given to the TextBlock; a
			// null Text is measured as an empty string.
			var formattedText = GetFormattedText(Text ?? string.Empty);
			var textElementWidth = formattedText.Width;
			// Centres the text vertically: with a height of 60 and a text height of 20, the top is
			// (60 - 20) / 2 = 20.
			SetTop(textBlock, (height - formattedText.Height) / 2);
			// Text that fits stays still at the left edge, with no storyboard and no Finished
			// events.
			if (textElementWidth > width)
			{
				// Time to scroll the overflow at PixelsPerSecond: text 500 wide in a 300 wide
				// canvas at 50 gives (500 - 300) / 50 = 4 s. A PixelsPerSecond of zero gives an
				// infinite value, which TimeSpan.FromSeconds rejects with an exception.
				var duration = TimeSpan.FromSeconds((textElementWidth - width) / PixelsPerSecond);
				var doubleAnimationUsingKeyFrames = new DoubleAnimationUsingKeyFrames();
				// With the numbers above and the 5 s delay, Left stays at 0 until 5 s, moves to
				// -(500 + 20) + 300 = -220 by 9 s, then holds there until 14 s. The offset is not
				// part of the duration, so 220 px are covered in 4 s.
				if (ScrollMode == ScrollModes.Text)
				{
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(initialDelay)));
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(((textElementWidth + offsetWidth) * -1) + width, KeyTime.FromTimeSpan(initialDelay + duration)));
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(((textElementWidth + offsetWidth) * -1) + width, KeyTime.FromTimeSpan(initialDelay + duration + initialDelay)));
				}
				else if (ScrollMode == ScrollModes.Ticker)
				{
					// Left goes from the right edge to minus the text width; with the numbers
					// above, from 300 to -500 over (300 + 500) / 50 = 16 s. The duration computed
					// above is not used in this mode.
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(width, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
					doubleAnimationUsingKeyFrames.KeyFrames.Add(new LinearDoubleKeyFrame(-1 * textElementWidth, KeyTime.FromTimeSpan(TimeSpan.FromSeconds((width + textElementWidth) / PixelsPerSecond))));
				}
				else
				{
					// Reached only for a ScrollModes value outside the two named members, such as
					// one cast from an integer.
					throw new NotSupportedException();
				}
				// The attached-property path makes the animation drive Canvas.Left of the new
				// TextBlock.
				Storyboard.SetTargetProperty(doubleAnimationUsingKeyFrames, new PropertyPath("(Canvas.Left)"));
				Storyboard.SetTarget(doubleAnimationUsingKeyFrames, textBlock);
				// HoldEnd keeps the last keyframe's offset until Completed begins the storyboard
				// again.
				doubleAnimationUsingKeyFrames.FillBehavior = FillBehavior.HoldEnd;
				storyboard = new Storyboard();
				storyboard.Children.Add(doubleAnimationUsingKeyFrames);
				// The handler counts the pass, raises Finished and begins the same storyboard
				// again, so the scroll repeats until it is stopped or rebuilt.
				storyboard.Completed += storyboard_Completed;
				storyboard.Begin();
			}
		}
		private void storyboard_Completed(object? sender, EventArgs e)
		{
			finishedCount += 1;
			// The event arguments carry the running count, the element's Name and its runtime
			// type.
			RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, finishedCount, Name, GetType()));
			// Starts again from the first keyframe, so in Text mode the text jumps back to Left 0
			// and waits through the delay again.
			storyboard!.Begin();
		}
		private void StopAnimationUsingAnimations()
		{
			if (storyboard != null)
			{
				storyboard.Stop();
			}
			storyboard = null;
		}
		/// <summary>
		/// Lays out the text left to right in the current UI culture. The rebuild step uses only
		/// the Width and Height of the result.
		/// </summary>
		private FormattedText GetFormattedText(string text)
		{
			var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
			return new FormattedText(
				text,
				CultureInfo.CurrentUICulture,
				FlowDirection.LeftToRight,
				typeface,
				FontSize,
				Foreground);
		}
		#endregion
		#region dependency properties
		/// <summary>
		/// A change to Text, ScrollMode or PixelsPerSecond rebuilds the animation at once. The font
		/// and brush properties, which reuse TextElement's registrations, do not trigger a rebuild,
		/// so a change to them shows only at the next rebuild.
		/// </summary>
		static ScrollingTextElement()
		{
			TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ScrollingTextElement),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender,
					(o, e) =>
					{
						((ScrollingTextElement)o).StartAnimation();
					}));
			ScrollModeProperty = DependencyProperty.Register("ScrollMode", typeof(ScrollModes), typeof(ScrollingTextElement),
				new FrameworkPropertyMetadata(ScrollModes.Text, FrameworkPropertyMetadataOptions.AffectsRender,
					(o, e) =>
					{
						((ScrollingTextElement)o).StartAnimation();
					}));
			// Default speed is 50 pixels per second.
			PixelsPerSecondProperty = DependencyProperty.Register("PixelsPerSecond", typeof(int), typeof(ScrollingTextElement),
				new FrameworkPropertyMetadata(50, FrameworkPropertyMetadataOptions.AffectsRender,
					(o, e) =>
					{
						((ScrollingTextElement)o).StartAnimation();
					}));
			FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(typeof(ScrollingTextElement));
			FontStyleProperty = TextElement.FontStyleProperty.AddOwner(typeof(ScrollingTextElement));
			FontWeightProperty = TextElement.FontWeightProperty.AddOwner(typeof(ScrollingTextElement));
			FontStretchProperty = TextElement.FontStretchProperty.AddOwner(typeof(ScrollingTextElement));
			FontSizeProperty = TextElement.FontSizeProperty.AddOwner(typeof(ScrollingTextElement));
			ForegroundProperty = TextElement.ForegroundProperty.AddOwner(typeof(ScrollingTextElement));
			PaddingProperty = Control.PaddingProperty.AddOwner(typeof(ScrollingTextElement));
		}
		/// <summary>
		/// Property-grid category shared by the Text, ScrollMode and PixelsPerSecond properties.
		/// </summary>
		public const string catTextBlock = "TextBlock";
		public static readonly DependencyProperty FontFamilyProperty;
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStretchProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty PaddingProperty;
		public static readonly DependencyProperty TextProperty;
		public static readonly DependencyProperty ScrollModeProperty;
		public static readonly DependencyProperty PixelsPerSecondProperty;
		[Category(catTextBlock)]
		[Localizability(LocalizationCategory.Text)]
		public string? Text
		{
			get { return (string?)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		[Category(catTextBlock)]
		public ScrollModes ScrollMode
		{
			get { return (ScrollModes)GetValue(ScrollModeProperty); }
			set { SetValue(ScrollModeProperty, value); }
		}
		[Category(catTextBlock)]
		public int PixelsPerSecond
		{
			get { return (int)GetValue(PixelsPerSecondProperty); }
			set { SetValue(PixelsPerSecondProperty, value); }
		}
		public FontFamily FontFamily
		{
			get { return (FontFamily)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}
		public FontStyle FontStyle
		{
			get { return (FontStyle)GetValue(FontStyleProperty); }
			set { SetValue(FontStyleProperty, value); }
		}
		public FontWeight FontWeight
		{
			get { return (FontWeight)GetValue(FontWeightProperty); }
			set { SetValue(FontWeightProperty, value); }
		}
		public FontStretch FontStretch
		{
			get { return (FontStretch)GetValue(FontStretchProperty); }
			set { SetValue(FontStretchProperty, value); }
		}
		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}
		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}
		public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
		#endregion
	}
}
