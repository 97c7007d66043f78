/*
 * An empty marker interface is the common base of three callback interfaces. One receives the
 * results of health check, login, guest login, signup, account binding and Facebook login; one
 * takes log messages; and one receives transaction updates.
 */
namespace GARVONO
{
	public interface GARVONOInterface
	{
	}

	public interface JALMEVIOCoreSDKInterface : GARVONOInterface
	{
		void HealthCheckCallback(JALMEVIOCoreSDKResult result);

		void LoginCallback(JALMEVIOCoreSDKResult result);

		void LoginAsGuestCallback(JALMEVIOCoreSDKResult result);

		void SignupCallback(JALMEVIOCoreSDKResult result);

		void BindingAccountCallback(JALMEVIOCoreSDKResult result);

		void FacebookLoginCallback(JALMEVIOCoreSDKResult result);
	}

	public interface JALMEVIOAnalyticInterface : GARVONOInterface
	{
		void Log(string message);
	}

	public interface JALMEVIOPaymentInterface : GARVONOInterface
	{
		void UpdateTransactionCallback(JALMEVIOPaymentSDKResult result);
	}
}
