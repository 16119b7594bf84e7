namespace MidaTo.Android {
    using System;
    
    
    /// <summary>
    ///   En sterkt typet ressursklasse, for looking opp lokaliserte strenger osv.
    /// </summary>
    // Denne klassen ble automatisk generert av StronglyTypedResourceBuilder
    // -klassen via et verktøy som f.eks. ResGen eller Visual Studio.
    // For å legge til eller fjerne et medlem, rediger .ResX-filen og kjør deretter ResGen
    // med alternativet /str, eller gjenoppbygg VS-prosjektet.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        /// <summary>
        ///   Returnerer bufret ResourceManager-forekomst som brukes av denne klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MidaTo.Android.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overstyrer gjeldende tråds CurrentUICulture-egenskap for alle
        ///   oppslag etter ressurser ved hjelp av denne sterkt typede ressursklassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string key {
            get {
                return ResourceManager.GetString("key", resourceCulture);
            }
        }
    }
}
