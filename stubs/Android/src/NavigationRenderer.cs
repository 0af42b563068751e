// Stands in for the parts of Xamarin.Forms.Platform.Android (package Xamarin.Forms, MonoAndroid)
// that the head's custom renderer builds on: NavigationRenderer, ElementChangedEventArgs and the
// colour conversion ToAndroid. No renderer is created here: the activity shows the pages.
using System;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public class NavigationRenderer
	{
		public NavigationRenderer()
		{
			Context = global::Android.App.Application.Context;
		}

		protected global::Android.Content.Context Context { get; }

		public NavigationPage Element { get; private set; }

		protected virtual void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
		{
			Element = e.NewElement;
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			return new global::Android.Graphics.Color((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
		}
	}
}
