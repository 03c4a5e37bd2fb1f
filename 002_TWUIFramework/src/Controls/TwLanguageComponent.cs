using System;
using System.ComponentModel;

namespace TWUIFramework.Controls
{
    public class TwLanguageComponent : Component
    {
        public TwLanguageComponent(IContainer container)
        {
            container.Add(this);
        }

        public TwLanguage.RegistryLanguageProductId RegistryId { get; set; }

        public Type[] TranslationStringsTypes { get; set; }
    }
}
