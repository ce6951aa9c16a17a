/*
 * Inherits the dish id, key and key type of BaseDishCondition and adds no members.
 */
namespace DALLALIN.RMS.DTO {
    public class PackageCondition : BaseDishCondition {

    }
}
