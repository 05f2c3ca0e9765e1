namespace Ixvoto.Utilities
{
    using System;

    /// <summary>
    /// Names the help topic of a data-model class or view: its help key, the topic id and the
    /// topic's title.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class HelpReferenceMappingAttribute : Attribute
    {
        public HelpReferenceMappingAttribute(string key, string topicId, string title)
        {
            this.Key = key;
            this.TopicId = topicId;
            this.Title = title;
        }

        public string Key { get; }

        public string TopicId { get; }

        public string Title { get; }
    }
}
