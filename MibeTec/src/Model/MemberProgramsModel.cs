/*
 * Holds an observable list of member program summaries, each a plain record of id, name, member
 * code and number, for display.
 */
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    public class MemberProgramsModel: ModelBase
    {
        public ObservableCollection<MemberProgramsSummaryModel> MemberPrograms { get; set; } = new ObservableCollection<MemberProgramsSummaryModel>();
    }

    public class MemberProgramsSummaryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string MemberCode { get; set; }
        public string MemberNumber { get; set; }
    }
}
