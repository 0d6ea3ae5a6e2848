#nullable enable
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client.Interop
{
	public class FileHelper : IFileHelper
	{
		private readonly IJSRuntime _jSRuntime;

		public FileHelper(IJSRuntime jSRuntime)
		{
			_jSRuntime = jSRuntime;
		}

        /// <summary>
        /// Download file
        /// </summary>
        /// <param name="fileContent">A view of a stream opened on a file.</param>
        /// <param name="fileName">Represents name for file opened</param>
        /// <param name="contentType">Media type for file opened</param>
        /// <remarks>**References:**<blockquote>
        /// <Para>[1] System.IO.FileStream</Para>
        /// <Para>https://docs.microsoft.com/en-us/dotnet/api/system.io.filestream?view=netframework-4.8</Para>
        /// <Para>[2] Media Types Reference</Para>
        /// <Para>https://developer.mozilla.org/en-US/docs/Web/HTTP/Basics_of_HTTP/MIME_types/Complete_list_of_MIME_types</Para></blockquote></remarks>
        public ValueTask SaveFile(byte[] fileContent, string fileName, string contentType)
		{
			// The byte array goes to the script function "FileOperations.saveFile", which performs
			// the browser download.
			return _jSRuntime.InvokeVoidAsync("FileOperations.saveFile", fileContent, fileName, contentType);
		}

        /// <summary>
        /// View file in tab
        /// </summary>
        /// <param name="fileContent">A view of a stream opened on a file.</param>
        /// <param name="fileName">Represents name for file opened</param>
        /// <param name="contentType">Media type for file opened</param>
        /// <remarks>**References:**<blockquote>
        /// <Para>[1] System.IO.FileStream</Para>
        /// <Para>https://docs.microsoft.com/en-us/dotnet/api/system.io.filestream?view=netframework-4.8</Para>
        /// <Para>[2] Media Types Reference</Para>
        /// <Para>https://developer.mozilla.org/en-US/docs/Web/HTTP/Basics_of_HTTP/MIME_types/Complete_list_of_MIME_types</Para></blockquote></remarks> 
        public ValueTask OpenInNewTab(byte[] fileContent, string fileName, string contentType)
		{
			// Same payload as SaveFile, but the script shows the file in a new tab instead of
			// saving it.
			return _jSRuntime.InvokeVoidAsync("FileOperations.openNewTab", fileContent, fileName, contentType);
		}

        /// <summary>
        /// View file in tab
        /// </summary>
        /// <param name="url">URL to view</param>
        /// <remarks>Preserve object URLs (which all have the prefix blob:http://) across blazor re-render through your Blazor componentent parameter MUST.
        /// Please revoke object URLs manually by calling this Revoke function after you are done with them. Otherwise, the references are kept forever.</remarks>
        /// <seealso cref="https://blazor-university.com/javascript-interop/passing-byte-arrays-to-javascript/"/>
        /// <seealso cref="https://developer.mozilla.org/en-US/docs/Web/API/URL/revokeObjectURL"/> 
        public ValueTask OpenInNewTab(string url)
        {
          
            // The URL is passed unchanged; a blob URL must still be valid at this point, so revoke
            // it only after the tab has opened.
            return _jSRuntime.InvokeVoidAsync("FileOperations.openUrlNewTab", url);
        }

        /// <summary>
        /// Create Object URL
        /// </summary>
        /// <param name="fileContent">A view of a stream opened on a file.</param>
        /// <param name="contentType">Media type for file opened</param>
        /// <remarks>**References:**<blockquote>
        /// /// <Para>[1] Media Types Reference</Para>
        /// <Para>https://developer.mozilla.org/en-US/docs/Web/API/URL/createObjectURL</Para>
        /// <Para>[2] URL.revokeObjectURL()</Para>
        /// <Para>https://developer.mozilla.org/en-US/docs/Web/API/URL/revokeObjectURL</Para></blockquote></remarks> 
        public ValueTask<string> CreateObjectUrl(byte[] fileContent, string contentType)
        {
            // Each call yields a new object URL that holds the bytes in browser memory until
            // RevokeObjectUrls is called with it.
            return _jSRuntime.InvokeAsync<string>("FileOperations.getBlobUrl", fileContent, contentType);
        }

        /// <summary>
        /// Revoke Object URL
        /// </summary>
        /// <param name="objectUrls">Multiple Object URLs to Revoke</param>
        /// <remarks>Preserve object URLs (which all have the prefix blob:http://) across blazor re-render through your Blazor componentent parameter MUST.
        /// Please revoke object URLs manually by calling this Revoke function after you are done with them. Otherwise, the references are kept forever.</remarks>
        /// <seealso cref="https://blazor-university.com/javascript-interop/passing-byte-arrays-to-javascript/"/>
        /// <seealso cref="https://developer.mozilla.org/en-US/docs/Web/API/URL/revokeObjectURL"/> 
		public ValueTask RevokeObjectUrls(string[] objectUrls)
        {
            // The cast to Object makes the array go as one argument; otherwise the params overload
            // would spread its elements as separate arguments.
            return _jSRuntime.InvokeVoidAsync("FileOperations.revokeObjectUrls", (Object)objectUrls);
        }
	}
}
