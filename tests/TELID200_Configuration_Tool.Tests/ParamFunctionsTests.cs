/*
 * Each selection index, 0 to 4 for the right digits, 0 to 3 for the left digits and 0 to 2 for the
 * unit, must map to a value that maps back to the same index, so no two selections share a value.
 */
using TELID200_Configuration_Tool.HelperFunctions;
using Xunit;

namespace TELID200_Configuration_Tool.Tests
{
    public class ParamFunctionsTests
    {
        [Fact]
        public void DigitSelections_RoundTripThroughTheProfileValue()
        {
            for (int index = 0; index <= 4; index++)
                Assert.Equal(index, ParamFunctions.SelectionfromRigthDigits(ParamFunctions.RightDigitsfromSelection(index)));
            for (int index = 0; index <= 3; index++)
                Assert.Equal(index, ParamFunctions.SelectionfromLeftDigits(ParamFunctions.LeftDigitsfromSelection(index)));
        }

        [Fact]
        public void UnitSelections_RoundTripThroughTheUnit()
        {
            for (int index = 0; index <= 2; index++)
                Assert.Equal(index, ParamFunctions.SelectionfromUnit(ParamFunctions.UnitfromSelection(index)));
        }
    }
}
