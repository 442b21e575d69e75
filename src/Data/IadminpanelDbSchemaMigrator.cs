/*
 * Contract for running database schema migrations asynchronously, with no arguments and no
 * returned value.
 */
using System.Threading.Tasks;

namespace gardenor.lims.adminpanel.Data;

public interface IadminpanelDbSchemaMigrator
{
    Task MigrateAsync();
}
