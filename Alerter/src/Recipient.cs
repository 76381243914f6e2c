/*
 * Holds one address string that each sender uses as its target.
 */
namespace Alerter
{
	public class Recipient
	{
		private string m_address;
		public Recipient() {}

		public string Address
		{
			set {m_address = value; }
			get {return m_address;  }
		}
	}
}
