/*
 * Browser file operations: create and revoke object URLs from bytes, open content or a URL in a
 * new tab, and save files.
 */
namespace VELREVEL.WealthAdvisor.Client.Interop;

public interface IFileHelper
{
    ValueTask<string> CreateObjectUrl(byte[] fileContent, string contentType);
    ValueTask OpenInNewTab(byte[] fileContent, string fileName, string contentType);
    ValueTask OpenInNewTab(string url);
    ValueTask RevokeObjectUrls(string[] objectUrls);
    ValueTask SaveFile(byte[] fileContent, string fileName, string contentType);
}
