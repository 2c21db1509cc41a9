/*
 * Contract for loading configuration from YAML and exposing the resulting Configuration.
 */
namespace Talsalor.Services
{
    public interface IConfigService
    {
        void DeserializeYAML();

        Configuration Configuration { get; }
    }
}
