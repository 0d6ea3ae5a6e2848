using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

/// <summary>
/// Raises an event when the browser window is resized
/// </summary>
public static class WindowResizeDispatcher
{
	public static int? WindowWidth { get; private set; }
	public static int? WindowHeight { get; private set; }

	/// <summary>
	/// Fires when the browser window is resized
	/// </summary>
	public static event Func<Task>? WindowResize;

	/// <summary>
	/// Called from the JS interop
	/// </summary>
	[JSInvokable]
	public static async Task RaiseWindowResizeEvent(int width, int height)
	{
		// Size is stored before handlers run so they can read the new values.
		WindowWidth = width;
		WindowHeight = height;
		// Each handler is awaited in turn, and its exceptions are swallowed so a failing subscriber
		// neither stops the others nor reaches the JS caller.
		foreach (var handler in WindowResize?.GetInvocationList().Cast<Func<Task>>() ?? [])
		{
			try
			{
				await handler();
			}
			catch
			{
				//Ignore exceptions
			}
		}
	}
}
