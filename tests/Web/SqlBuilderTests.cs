using Obtanix.Web.Sql;
using Obtanix.Web.Sql.Predicates;
using Xunit;

namespace Obtanix.Tests.Web
{
    public class SqlBuilderTests
    {
        [Fact]
        public void WhereJoinOrderLimitReadInClauseOrder()
        {
            // The clauses nest inside out, yet print in SQL order with one item per line.
            var query = SQL.Limit(
                SQL.OrderBy(
                    SQL.Where(
                        SQL.InnerJoin(SQL.From(SQL.Select("a.x", "b.y"), "a"), "b", "a.id", "b.aId"),
                        x => x.Equal(new Column("a", "name"), "it's") & x.GT("a.x", 3)),
                    o => o.Asc("a.x").Desc("b.y")),
                0, 2);

            // The quote in "it's" is doubled inside the literal.
            Assert.Equal(
                "SELECT\na.x,\nb.y\nFROM\na\nINNER JOIN\nb\nON\na.id = b.aId\nWHERE\na.name = 'it''s' AND\na.x > 3\nORDER BY\na.x ASC,\nb.y DESC\nLIMIT 0,2",
                query.ToString());
        }

        [Fact]
        public void SubQueryIsBracketedAndNamed()
        {
            // The cast to object selects the overload that turns a null value into IS NULL.
            var inner = SQL.Where(SQL.From(SQL.Select("id"), "t"), x => x.Equal(new Column("t", "k"), (object)null));
            var query = SQL.From(SQL.Select("s.id"), SQL.As(inner, "s"));

            Assert.Equal("SELECT\ns.id\nFROM\n(\nSELECT\nid\nFROM\nt\nWHERE\nt.k IS NULL\n) AS s", query.ToString());
        }

        [Fact]
        public void JoinedConditionsKeepTheirGroupingAndAMissingOneIsLeftOut()
        {
            var x = new PredicateBuilder();

            // An OR group inside an AND is bracketed to keep its grouping.
            Assert.Equal("(\na = 1 OR\nb = 2\n) AND\nc = 3", ((x.Equal("a", 1) | x.Equal("b", 2)) & x.Equal("c", 3)).ToString());
            // A null operand is dropped, leaving the other condition alone and unbracketed.
            Assert.Equal("a = 1", (x.Equal("a", 1) & null).ToString());
            Assert.Equal("a = 1", (x.Equal("a", 1) | null).ToString());
        }
    }
}
