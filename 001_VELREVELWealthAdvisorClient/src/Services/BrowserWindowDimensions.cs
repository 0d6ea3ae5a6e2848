/*
 * Carries the browser window width and height returned through JavaScript interop.
 */
namespace VELREVEL.WealthAdvisor.Client.Services;

public class BrowserWindowDimensions
{
    public int Width { get; set; }

    public int Height { get; set; }
}
