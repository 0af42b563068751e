/*
 * Copies a transaction detail model into the cell's labels whenever its binding context changes,
 * showing gift and collected-by fields only when the model's flags allow.
 */
using System;
using MibeTec.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec.FastCell
{
	public partial class TransactionCell : ViewCell
	{
		public TransactionCell ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			var tm = BindingContext as TransactionsDetailModel;
			// Any other context, including null, leaves the labels unchanged.
			if (tm == null) return;
			Type.Text = tm.Type;
			AmountDisplay.Text = tm.AmountDisplay;
			// "g" gives short date plus short time in the current culture.
			TransactionDate.Text = tm.TransactionDate.ToString ("g");
			FromTo.Text = tm.FromTo;
			FromTo.IsVisible = tm.GiftVisible;
			GiftBuddy.Text = tm.GiftBuddy;
			GiftBuddy.IsVisible = tm.GiftVisible;
			CollectedByLabel.IsVisible = tm.CollectedByVisible;
			CollectedBy.Text = tm.CollectedBy;
			CollectedBy.IsVisible = tm.CollectedByVisible;
			MessageLabel.IsVisible = tm.GiftVisible;
			Message.Text = tm.Message;
			Message.IsVisible = tm.GiftVisible;
		}
	}
}
