namespace PDFApplication.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
            // Mono writes a setting that still holds its default value as an empty one, and
            // FormatSaveDragDrop would read back empty: each value is set before saving.
            this.SettingsSaving += (sender, e) => {
                foreach (global::System.Configuration.SettingsPropertyValue value in this.PropertyValues) {
                    value.PropertyValue = value.PropertyValue;
                }
            };
        }
    }
}
