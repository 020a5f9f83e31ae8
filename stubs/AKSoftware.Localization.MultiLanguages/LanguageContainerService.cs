// Stand-in for the AKSoftware.Localization.MultiLanguages package (not served here): a language
// container over embedded YAML files, with only the members the portal calls.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using YamlDotNet.Serialization;

namespace AKSoftware.Localization.MultiLanguages
{
    public interface ILanguageContainerService
    {
        CultureInfo CurrentCulture { get; }
        Keys Keys { get; }
        string this[string key] { get; }
        void SetLanguage(CultureInfo culture);
        void RegisterComponent(ComponentBase component);
    }

    /// <summary>The texts of one culture, flattened to "Section:Key".</summary>
    public class Keys
    {
        private readonly Dictionary<string, string> _values;

        public Keys(Dictionary<string, string> values) => _values = values;

        public string this[string key] => _values.TryGetValue(key, out var value) ? value : key;

        public string this[string key, object values] => this[key, values, true];

        /// <summary>Fills each {{Name}} placeholder from the property of the same name.</summary>
        public string this[string key, object values, bool setEmptyIfNull]
        {
            get
            {
                var text = this[key];
                foreach (var property in values.GetType().GetProperties())
                {
                    var value = property.GetValue(values)?.ToString();
                    if (value is null && !setEmptyIfNull) continue;
                    text = text.Replace("{{" + property.Name + "}}", value ?? string.Empty);
                }
                return text;
            }
        }
    }

    public class LanguageContainerService : ILanguageContainerService
    {
        private readonly Assembly _assembly;
        private readonly string _folderName;
        private readonly List<WeakReference<ComponentBase>> _components = new();

        public LanguageContainerService(Assembly assembly, CultureInfo culture, string folderName)
        {
            _assembly = assembly;
            _folderName = folderName;
            SetLanguage(culture);
        }

        public CultureInfo CurrentCulture { get; private set; } = null!;
        public Keys Keys { get; private set; } = null!;
        public string this[string key] => Keys[key];

        /// <summary>Loads the culture's file and re-renders every registered component.</summary>
        public void SetLanguage(CultureInfo culture)
        {
            var resource = $"{_assembly.GetName().Name}.{_folderName}.{culture.Name}.yml";
            using var stream = _assembly.GetManifestResourceStream(resource)
                ?? throw new FileNotFoundException($"No language file {resource}");
            using var reader = new StreamReader(stream);
            var tree = new DeserializerBuilder().Build().Deserialize<Dictionary<string, object>>(reader);
            var values = new Dictionary<string, string>();
            Flatten(tree, string.Empty, values);
            CurrentCulture = culture;
            Keys = new Keys(values);
            lock (_components)
            {
                _components.RemoveAll(c => !c.TryGetTarget(out _));
                foreach (var reference in _components.ToList())
                    if (reference.TryGetTarget(out var component)) Rerender(component);
            }
        }

        public void RegisterComponent(ComponentBase component)
        {
            lock (_components)
            {
                if (!_components.Any(c => c.TryGetTarget(out var known) && ReferenceEquals(known, component)))
                    _components.Add(new WeakReference<ComponentBase>(component));
            }
        }

        private static void Flatten(object? node, string prefix, Dictionary<string, string> values)
        {
            if (node is IDictionary<object, object> map)
                foreach (var entry in map) Flatten(entry.Value, prefix + entry.Key + ":", values);
            else if (node is IDictionary<string, object> root)
                foreach (var entry in root) Flatten(entry.Value, prefix + entry.Key + ":", values);
            else
                values[prefix.TrimEnd(':')] = node?.ToString() ?? string.Empty;
        }

        private static readonly MethodInfo InvokeAsyncMethod = typeof(ComponentBase).GetMethod(
            "InvokeAsync", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(Action) })!;
        private static readonly MethodInfo StateHasChangedMethod = typeof(ComponentBase).GetMethod(
            "StateHasChanged", BindingFlags.Instance | BindingFlags.NonPublic)!;

        private static void Rerender(ComponentBase component)
        {
            Action render = () => StateHasChangedMethod.Invoke(component, null);
            try { InvokeAsyncMethod.Invoke(component, new object[] { render }); }
            catch (TargetInvocationException) { /* not rendered yet, or already disposed */ }
        }
    }
}

namespace AKSoftware.Localization.MultiLanguages.Blazor
{
    public static class BlazorExtensions
    {
        public static void InitLocalizedComponent(this ILanguageContainerService language, ComponentBase component)
            => language.RegisterComponent(component);

        public static void InitLocalizedComponent(this ComponentBase component, ILanguageContainerService language)
            => language.RegisterComponent(component);
    }
}

namespace AKSoftware.Localization.MultiLanguages.Blazor.Localizer
{
    /// <summary>Marks the namespace the portal imports; it holds no member the portal calls.</summary>
    internal static class LocalizerNamespace { }
}

namespace Microsoft.Extensions.DependencyInjection
{
    using AKSoftware.Localization.MultiLanguages;

    public static class LanguageContainerServiceExtensions
    {
        /// <summary>Registers one shared container reading "{assembly}.{folderName}.{culture}.yml".</summary>
        public static IServiceCollection AddLanguageContainer(this IServiceCollection services,
            Assembly assembly, CultureInfo culture, string folderName = "Resources")
            => services.AddSingleton<ILanguageContainerService>(new LanguageContainerService(assembly, culture, folderName));
    }
}
