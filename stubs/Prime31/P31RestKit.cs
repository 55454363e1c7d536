// Stand-in for Prime31's P31RestKit (the REST and JSON kit its plug-ins share). src names the namespace in
// `using` lines only and calls none of its types: this one type is what makes the namespace exist.
namespace P31RestKit
{
	public static class RestKit
	{
	}
}
