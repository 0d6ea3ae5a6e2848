/*
 * Mutable holder for a named image that links to a target URL, with a target value. The
 * parameterless constructor leaves every property null.
 */
using VELREVEL.WealthAdvisor.Shared.Extensions;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class ImageLink
{
    public string? Name { get; set; }
    public string? ImageUrl { get; set; }
    public string? TargetUrl { get; set; }
    public string? Target { get; set; }

    public ImageLink() { }

    public ImageLink(string name, string imageurl, string targeturl, string target)
    {
        this.Name = name;
        this.ImageUrl = imageurl;
        this.TargetUrl = targeturl;
        this.Target = target;
    }
}
