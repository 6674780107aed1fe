/*
 * Produces FLOOR SQL by letting the engine render UPPER over the same expression, then renaming
 * that leading keyword.
 */
using System;
using System.Text;
using Terrasoft.Core.DB;

namespace Talneren.Creatio.DB
{
    public static class DBEngineExtensions
    {
        public static void BuildQueryFunctionSqlText(this DBEngine engine, StringBuilder sb, FloorQueryFunction floorQueryFunction)
        {
            StringBuilder stringBuilder = new StringBuilder();
            engine.BuildQueryFunctionSqlText(
                stringBuilder,
                Func.Upper(floorQueryFunction.Expression)
            );
            // Searching only the first five characters leaves any UPPER nested inside the
            // expression unchanged.
            stringBuilder.Replace(
                "UPPER",
                "FLOOR",//"FLOOR"
                0, //Начальный индекс
                5 //Длина Upper это 5 символов
            );
            sb.Append(stringBuilder);
        }
    }
}
