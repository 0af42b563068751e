/*
 * Holds a collection of message entries that notifies bound lists when items are added or removed.
 */
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
	public class MessageModel : ModelBase
	{
		public ObservableCollection<MessageDetailModel> Messages { get; set; } = new ObservableCollection<MessageDetailModel>();

	}
}
