// Stand-in for the command and parameter attributes of the ConsoleAppFramework package in the form
// RtsTool's command interfaces use them; the served version (5.x) has other constructors. RtsTool
// builds its command line with System.CommandLine, so these attributes only describe the commands.
using System;

namespace ConsoleAppFramework
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute(string command, string description)
        {
            Command = command;
            Description = description;
        }

        public string Command { get; }

        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(string shortName, string description)
        {
            ShortName = shortName;
            Description = description;
        }

        public string ShortName { get; }

        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ArgumentAttribute : Attribute
    {
        public ArgumentAttribute(bool required, string description)
        {
            Required = required;
            Description = description;
        }

        public bool Required { get; }

        public string Description { get; }
    }
}
