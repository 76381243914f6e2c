using System;
using CalvaTro.UI;

namespace CalvaTro
{
    /// <summary>
    /// The framework as the pages see it: requests between pages, shared objects, the status bar
    /// and the note bar of the main form.
    /// </summary>
    public interface IFramework
    {
        /// <summary>
        /// The services manager
        /// </summary>
        ServicesManager ServicesManager { get; }

        /// <summary>
        /// Gets the page part by the unique id, loading its plugin on first use.
        /// </summary>
        PageControl GetPagePart(string id);

        /// <summary>
        /// Sends the request from one control to another one, loading the recipient's plugin.
        /// </summary>
        object SendRequest(string senderId, string recipientId, string method, bool bringToFront, params object[] list);

        /// <summary>
        /// Sends the request from one control to another one.
        /// </summary>
        object SendRequest(string senderId, string recipientId, string method, bool bringToFront, bool loadPlugin, params object[] list);

        /// <summary>
        /// Sets the status bar information
        /// </summary>
        void SetStatusBar(string text, int progress, bool marquee);

        /// <summary>
        /// Shows the bottom note bar; an empty text hides it.
        /// </summary>
        void ShowBottomNoteBar(string text, BottomNoteType type, EventHandler handler);

        /// <summary>
        /// Sets the shared object.
        /// </summary>
        void SetSharedObject(string key, object value);

        /// <summary>
        /// Gets the shared object, null if the key doesn't exist.
        /// </summary>
        object GetSharedObject(string key);
    }

    /// <summary>
    /// What the framework needs to know about the product it hosts.
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>Folder of the data files (holds toolcfg_frameworkConfig.xml)</summary>
        string DataPath { get; }
        /// <summary>Short product name, the main window's title</summary>
        string ShortName { get; }
        /// <summary>Product id sent to the update location</summary>
        string AutocheckId { get; }
        /// <summary>Build number of the installed product</summary>
        int BuildNumber { get; }
        /// <summary>Update location</summary>
        string DownloadLocation { get; }
        /// <summary>Folder of the assemblies (holds the plugins)</summary>
        string HomePath { get; }
        /// <summary>Language id sent to the update location</summary>
        string LanguageId { get; }
        /// <summary>True for an evaluation licence</summary>
        bool IsEvaluation { get; }
    }

    /// <summary>
    /// Runs once the main window is up, before the user works with it.
    /// </summary>
    public interface IAppInitializer
    {
        /// <summary>
        /// Runs the application initialization.
        /// </summary>
        bool RunInitialization(IFramework framework);
    }

    /// <summary>
    /// A page that hosts page parts.
    /// </summary>
    public interface IPage
    {
        /// <summary>The page id</summary>
        string ID { get; }

        /// <summary>True if the page hosts the page part</summary>
        bool ContainsPagePart(string id);

        /// <summary>Selects the page part inside the page</summary>
        void SelectPagePart(string id);
    }

    /// <summary>
    /// Marks the page class of a plugin library.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PageAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the page part class of a plugin library.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PagePartAttribute : Attribute
    {
    }

    /// <summary>
    /// Kind of note shown in the bottom note bar.
    /// </summary>
    public enum BottomNoteType
    {
        Information,
        Warning,
        Error,
        Help
    }
}
