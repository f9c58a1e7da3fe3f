/*
 * Holds a pager entry whose name is fixed at construction, while the phone number and maximum
 * priority stay editable. The phone number starts empty and the priority at zero.
 */
namespace EspaProgWin.DataClasses
{
    public class Pager
    {
        private readonly string m_pagerName;
        private string m_pagerPhoneNumber = "";
        private byte m_maxPriority;

        public Pager(string _name)
        {
            m_pagerName = _name;
        }

        public string PagerName
        {
            get { return m_pagerName; }
        }

        public string PagerPhoneNumber
        {
            get { return m_pagerPhoneNumber; }
            set { m_pagerPhoneNumber = value; }
        }

        public byte MaxPriority
        {
            get { return m_maxPriority; }
            set { m_maxPriority = value; }
        }
    }
}
