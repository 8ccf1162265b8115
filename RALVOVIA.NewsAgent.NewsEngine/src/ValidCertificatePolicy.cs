using System.Security.Cryptography.X509Certificates;
using System.Net;
namespace RALVOVIA.NewsAgent.NewsEngine
{


	/// <summary>
	/// A certificate policy that accepts only certificates
	/// that passed validation.
	/// </summary>
	public class ValidCertificatePolicy:
		System.Net.ICertificatePolicy
	{
		public ValidCertificatePolicy()
		{
		}

		/// <summary>
		/// Accepts the certificate only when no problem was reported.
		/// </summary>
		public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
		{
			// Zero means no certificate problem was reported; any nonzero code rejects the
			// connection.
			return problem == 0;
		}
	}
}
