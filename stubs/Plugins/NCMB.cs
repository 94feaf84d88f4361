// Stand-in for the NCMB (NIFCLOUD mobile backend) plug-in: only its exception.
using System;

namespace NCMB
{
	public class NCMBException : Exception
	{
		public NCMBException(string message) : base(message)
		{
		}

		public string ErrorMessage { get { return Message; } }
	}
}
