// Stand-in for the native device plugin (NativeUtility): reports a legal device unless a test's own call says
// otherwise.
public static class NativeUtility
{
	static bool s_illegalAuthorityDevice;

	public static bool IsIllegalAuthorityDevice() { return s_illegalAuthorityDevice; }

	// Stand-in only, for tests (never called by src/ or host/).
	public static void StandInSetIllegalAuthorityDevice(bool illegal) { s_illegalAuthorityDevice = illegal; }
}
