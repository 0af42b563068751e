/*
 * Turns the add-on product lists from server responses into an observable list of editable
 * AddOnsProduct items, and turns those back into the reduced AddOnProduct list sent as an update.
 * Both response overloads go through one private method that empties Products before refilling it,
 * so each call replaces the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ELMEREN.MibeTec.Models;

namespace MibeTec.Model
{
    public class AddOnsModel : ModelBase
    {
        public ObservableCollection<AddOnsProduct> Products { get; set; } = new ObservableCollection<AddOnsProduct>();
        
        public void UpdateModel(PendingReservationResponse result)
        {
            UpdateModel(result.Products);
        }

        public void UpdateModel(AddOnProductsResponse result)
        {
            UpdateModel(result.Products);
        }

        /// <summary>
        /// Fields are copied in initializer order, with Selected last, so Selected's setter
        /// recomputes TotalPrice and the plus/minus states after Quantity, prices and limits
        /// already hold their final values.
        /// </summary>
        private void UpdateModel(List<AddOnProduct> products)
        {
            Products.Clear();
            var toAdd = products.Select(p => new AddOnsProduct{ DisplayOriginalPrice = p.DisplayOriginalPrice , DisplayPrice = p.DisplayPrice , EffectivePrice = p.EffectivePrice , MaxQuantity = p.MaxQuantity , MinQuantity = p.MinQuantity , Message = p.Message , ProductDescription = p.ProductDescription , ProductId = p.ProductId , ProductName = p.ProductName , Quantity = p.Quantity , Selected = p.Selected});
            Products.AddRange(toAdd);
        }

        /// <summary>
        /// Only ProductId, Selected and Quantity go back; prices, names and messages come from the
        /// server.
        /// </summary>
        public List<AddOnProduct> GetUpdateProducts()
        {
            return Products.Select(p => new AddOnProduct {  ProductId = p.ProductId, Selected = p.Selected, Quantity = p.Quantity}).ToList();
        }
    }
}
