// Stand-in for the log-transfer web service's model: an evaluation paper posted to api/Evaluate.
using System.Collections.Generic;

namespace LogTransferAPI.Model.Entity
{
    public class EvaluateEntity
    {
        public int paperType { get; set; }
        public List<QuestionModel> quesitonList { get; set; }
        public UserInfo user { get; set; }
    }
}
