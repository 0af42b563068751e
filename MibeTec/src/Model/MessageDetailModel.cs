/*
 * Plain title-and-description pair for one message; both default to empty strings.
 */
namespace MibeTec.Model
{
	public class MessageDetailModel
	{
		public string Title { get; set; } = "";
        public string Description { get; set; } = "";
	}
}
