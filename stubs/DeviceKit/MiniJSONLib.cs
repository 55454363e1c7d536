// Stand-in for DeviceKit's MiniJSONLib (the JSON helpers of the DeviceKit plug-in). src names the namespace
// in `using` lines only and calls none of its types: this one type is what makes the namespace exist (the
// JSON that src reads goes through MiniJSON, stubs/MiniJSON).
namespace DeviceKit.MiniJSONLib
{
	public static class JsonLib
	{
	}
}
