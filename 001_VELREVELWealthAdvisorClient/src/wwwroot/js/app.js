// The functions the client calls through IJSRuntime, and the window-resize listener.
window.dataLayer = window.dataLayer || [];

window.getBrowserWindowDimensions = () => ({ width: window.innerWidth, height: window.innerHeight });

window.PushGoogleDataLayer = (tenantId, tenantName, userId, roleName, environment) => {
    window.dataLayer.push({ tenantId, tenantName, userId, roleName, environment });
    return "pushed";
};

window.addEventListener("resize", () =>
    DotNet.invokeMethodAsync("VELREVEL.WealthAdvisor.Client", "RaiseWindowResizeEvent", window.innerWidth, window.innerHeight));

// Posts a hidden form with the given fields to url, in the given target.
function postForm(parent, url, fields, target) {
    const form = document.createElement("form");
    form.method = "post";
    form.action = url;
    form.target = target;
    for (const [name, value] of Object.entries(fields)) {
        if (value === null || value === undefined) continue;
        const input = document.createElement("input");
        input.type = "hidden";
        input.name = name;
        input.value = value;
        form.appendChild(input);
    }
    (parent || document.body).appendChild(form);
    form.submit();
    form.remove();
}

function download(href, fileName) {
    const link = document.createElement("a");
    link.href = href;
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    link.remove();
}

window.SsoFunctions = {
    SubmitFormBasic: (element, endpointUrl, encodedRawAssertion, relayState, productCode) =>
        postForm(element, endpointUrl, { SAMLResponse: encodedRawAssertion, RelayState: relayState, productCode }, "_self"),
    SubmitFormFrame: (element, endpointUrl, encodedRawAssertion, frameId, productCode) => {
        const frame = document.createElement("iframe");
        frame.name = frameId;
        frame.style.width = "100%";
        frame.style.height = "80vh";
        frame.style.border = "0";
        element.appendChild(frame);
        postForm(element, endpointUrl, { SAMLResponse: encodedRawAssertion, productCode }, frameId);
    },
    SubmitFormNewTab: (endpointUrl, formData) => postForm(null, endpointUrl, formData, "_blank")
};

window.FileOperations = {
    saveFile: (bytes, fileName, contentType) => {
        const url = URL.createObjectURL(new Blob([bytes], { type: contentType }));
        download(url, fileName);
        URL.revokeObjectURL(url);
    },
    openNewTab: (bytes, fileName, contentType) =>
        window.open(URL.createObjectURL(new Blob([bytes], { type: contentType })), "_blank"),
    openUrlNewTab: url => window.open(url, "_blank"),
    getBlobUrl: (bytes, contentType) => URL.createObjectURL(new Blob([bytes], { type: contentType })),
    revokeObjectUrls: urls => urls.forEach(url => URL.revokeObjectURL(url))
};

window.DocumentFunctions = {
    DownloadFile: (element, url, fileName) => download(url, fileName),
    DownloadFileV2: (fileName, base64) => download("data:application/octet-stream;base64," + base64, fileName)
};

window.SchwabApiFunctions = {
    OpenInNewTab: url => window.open(url, "_blank"),
    OpenWindow: (url, sourceDataEncoded, digitalSignatureEncoded, width, height) => {
        const name = "SchwabEnrollment";
        const opened = window.open("", name, `width=${width},height=${height}`);
        postForm(null, url, { sourceData: sourceDataEncoded, digitalSignature: digitalSignatureEncoded }, name);
        return opened !== null;
    }
};

window.clipboardCopy = {
    copyText: text => navigator.clipboard.writeText(text)
};
