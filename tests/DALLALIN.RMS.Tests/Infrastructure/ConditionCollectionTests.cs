using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class ConditionCollectionTests
    {
        [Fact]
        public void ConditionsJoinIntoAWhereClauseWithTheirParameters()
        {
            var children = new ConditionCollection();
            children.Add(new Condition("TypeCategory", "TypeCategory1", 2, OperationType.RightLike));
            children.Add(new Condition("SmsType", 0, OperationType.GreaterThan));
            var cc = new ConditionCollection(new Condition("TypeCategory", 1));
            cc.Add(children, Clause.Or);

            var sql = cc.ToString(DatabaseTypeEnum.MySql, f => "`" + f.ToLower() + "`");
            Assert.Equal("`typecategory`=@DALLALINTypeCategory OR (`typecategory` LIKE CONCAT(@DALLALINTypeCategory1,'%') AND `smstype`>@DALLALINSmsType)", sql);
            var names = cc.OutParam(DatabaseTypeEnum.MySql).Select(p => p.Key).ToList();
            Assert.Equal(new[] { "@DALLALINTypeCategory", "@DALLALINTypeCategory1", "@DALLALINSmsType" }, names);
        }
    }
}
