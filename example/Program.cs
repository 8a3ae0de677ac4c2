// The host's part: placeholder until the start issue.
internal static class Program
{
    private static void Main() { }
}
