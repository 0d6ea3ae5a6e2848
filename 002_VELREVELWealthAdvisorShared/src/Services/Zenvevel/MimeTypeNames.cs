/*
 * Holds the MIME type strings for PDF, JPEG and PNG as compile-time constants.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public static class MimeTypeNames
{
    public const string Pdf = "application/pdf";
    public const string Jpeg = "image/jpeg";
    public const string Png = "image/png";
}
