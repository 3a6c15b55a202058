// Stands in for the Chartboost SDK's ad component, named only as the type of Context.ChartBoost.
namespace ChartboostSDK{
	public class Chartboost:UnityEngine.MonoBehaviour{}
}
