// Stand-in for the Opencoding debug console (Opencoding.CommandHandlerSystem): static methods
// marked as command handlers become typed commands, "Name arg ..."; the console itself is the
// start's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Description { get; set; }
    }

    public static class CommandHandlers
    {
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommandHandlers(Type type)
        {
            foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.IsDefined(typeof(CommandHandlerAttribute))) commands[m.Name] = m;
            }
        }

        /// <summary>
        /// Runs a typed line. An unknown command or a bad argument is said, not thrown.
        /// </summary>
        public static string Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !commands.TryGetValue(words[0], out var method)) return $"Unknown command: {line}";
            var parameters = method.GetParameters();
            string usage = $"Usage: {method.Name} {string.Join(" ", parameters.Select(p => $"<{p.Name}: {p.ParameterType.Name}>"))}".TrimEnd();
            if (words.Length - 1 != parameters.Length) return usage;
            var args = new object[parameters.Length];
            try
            {
                for (int i = 0; i < args.Length; i++) args[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return usage;
            }
            try
            {
                method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Host.LogError($"the command {method.Name}", e.InnerException);
            }
            return $"{method.Name}: {method.GetCustomAttribute<CommandHandlerAttribute>().Description}";
        }
    }
}
