/*
 * Maps an app name, compared after lowercasing, to a new IExternalApp instance, or returns null
 * for any unrecognized name.
 */
using System;

namespace CymeTix.Model.ExternalApps {
    class ExternalAppFactory {
        public static IExternalApp Create(string appName) {
            switch (appName.ToLower()) {
                case "tds gtn750xi": return new TDSGTN750();
                case "g600txi": return new G600TXi();
                default: return null;
            }
        }
    }
}
