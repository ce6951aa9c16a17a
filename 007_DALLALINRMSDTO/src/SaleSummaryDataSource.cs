/*
 * Adds no members to BaseDataSource and gives the sale summary its own data source type.
 */
namespace DALLALIN.RMS.DTO {
    public class SaleSummaryDataSource : BaseDataSource {

    }
}
