// Stand-in for the log-transfer web service's model: one evaluation question and its answer.
namespace LogTransferAPI.Model
{
    public class QuestionModel
    {
        public QuestionModel()
        {
        }

        public QuestionModel(int type, string question, string answer)
        {
            this.type = type;
            this.question = question;
            this.answer = answer;
        }

        public int type { get; set; }
        public string question { get; set; }
        public string answer { get; set; }
    }
}
