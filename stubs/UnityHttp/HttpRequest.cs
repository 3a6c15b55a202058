// Stands in for UnityHttp's request type, named only by the OnHttpEvent delegate.
namespace UnityHttp{
	public class HttpRequest{}
}
