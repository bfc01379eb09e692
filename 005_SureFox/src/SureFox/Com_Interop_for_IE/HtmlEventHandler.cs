/*
 * Signature for handlers receiving an mshtml.IHTMLEventObj for a raised event.
 */
#pragma warning disable 1591


public delegate void HtmlEventHandler(mshtml.IHTMLEventObj e);


#pragma warning restore
