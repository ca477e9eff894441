/*
 * Carries a response's issue date, code, response date and XML as four strings.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_CDR
    {
        public string IssueDate { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseDate { get; set; }
        public string XMLCDR { get; set; }
    }
}
