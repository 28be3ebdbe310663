/// <summary>
///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
/// </summary>
// Этот класс создан автоматически классом StronglyTypedResourceBuilder
// с помощью такого средства, как ResGen или Visual Studio.
// Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
// с параметром /str или перестройте свой проект VS.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
internal sealed class StringResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal StringResources() {
    }
    
    /// <summary>
    ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
    /// </summary>
    internal static global::System.Resources.ResourceManager ResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.GetString(-1671099303), typeof(StringResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    /// <summary>
    ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
    ///   операций поиска ресурсов с помощью этого класса ресурса со строгой типизацией.
    /// </summary>
    internal static global::System.Globalization.CultureInfo Culture() {
        return resourceCulture;
    }
    
    internal static void Culture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    
    internal static string GetResourceString() {
        return ResourceManager().GetString(StringResolver.GetString(-1671099316), resourceCulture);
    }
}
