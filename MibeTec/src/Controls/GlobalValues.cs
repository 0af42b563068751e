/*
 * A shared instance, Current, holds optional page padding and raises PropertyChanged each time the
 * padding is set.
 */
using System;
using Xamarin.Forms;

using System.ComponentModel;
namespace MibeTec.Controls
{
    public class GlobalValues : INotifyPropertyChanged
    {
        public static GlobalValues Current = new GlobalValues();

        /// <summary>
        /// Stays null until assigned, so PagePaddingSet can tell "never set" apart from an explicit
        /// zero thickness.
        /// </summary>
        private Nullable<Thickness> _pagePadding;
        public bool PagePaddingSet
        {
            get { return _pagePadding.HasValue; }            
        }
        public Thickness PagePadding
        {
            // When unset, this returns a zero Thickness.
            get { return _pagePadding ?? new Thickness(); }
            set { _pagePadding = value; OnPropertyChanged("PagePadding"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {            
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
}
