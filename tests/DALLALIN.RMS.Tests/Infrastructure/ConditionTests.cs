using System.Linq;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    // Condition: the SQL text and parameters of an IN / NOT IN filter built from a comma list.
    public class ConditionTests
    {
        [Theory]
        [InlineData(OperationType.In, "order_id IN (@DALLALINorder_id_0,@DALLALINorder_id_1)")]
        [InlineData(OperationType.NotIn, "order_id NOT IN (@DALLALINorder_id_0,@DALLALINorder_id_1)")]
        public void InList_BindsEachItemAsParameter(OperationType op, string expected)
        {
            var condition = new Condition("order_id", "7,0) OR (1=1", op);

            Assert.Equal(expected, condition.ToString(DatabaseTypeEnum.MySql));
            Assert.Equal(new object[] { 7L, "0) OR (1=1" }, condition.OutParam(DatabaseTypeEnum.MySql).Select(p => p.Value).ToArray());
        }
    }
}
