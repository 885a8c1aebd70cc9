/*
 * Checks money formatting and two text components: a vertex gradient that colours a label from top
 * to bottom, and a TextSize that cuts a TextMesh text to a character count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TextHelperTests
    {
        [Fact]
        public void MoneyFormatsDropTheCurrencySymbol()
        {
            // 1234567.8 rounds to 1234568 and is grouped with dots, with an explicit plus sign and
            // no currency symbol.
            Assert.Equal("+1.234.568", MPHelper.FormatSignedMoney(1234567.8));
            Assert.Equal("-5.000", MPHelper.FormatSignedMoney(-5000));
            // The unsigned format drops the minus sign of -5000 as well as the symbol.
            Assert.Equal("5.000", MPHelper.FormatUnsignedMoney(-5000));
        }

        [Fact]
        public void GradientColoursTopToBottomAndTextSizeCuts()
        {
            var g = new GameObject("label");
            var gradient = g.AddComponent<Gradient>();
            gradient.colorStart = Color.white;
            gradient.colorEnd = Color.black;
            var vh = new VertexHelper();
            vh.AddVert(new UIVertex { position = new Vector3(0, 10, 0) });
            vh.AddVert(new UIVertex { position = new Vector3(0, 0, 0) });
            gradient.ModifyMesh(vh);
            var top = new UIVertex();
            var bottom = new UIVertex();
            vh.PopulateUIVertex(ref top, 0);
            vh.PopulateUIVertex(ref bottom, 1);
            // The vertex at y 10 takes colorStart (white, red 255) and the vertex at y 0 takes
            // colorEnd (black, red 0).
            Assert.Equal(255, top.color.r);
            Assert.Equal(0, bottom.color.r);

            var size = g.AddComponent<TextSize>();
            size.textMesh = g.AddComponent<TextMesh>();
            size.textSize = 5;
            size.updateText("Cá mập vàng");
            // With textSize 5, only the first five characters survive: C, á, space, m, ậ.
            Assert.Equal("Cá mậ", size.textMesh.text);
        }
    }
}
