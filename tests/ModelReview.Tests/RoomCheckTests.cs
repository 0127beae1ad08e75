using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Results;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The room, space, energy, clean-up and visibility checks (issue 7), each run through RunAll on
    /// a small model and corrected as the results window does; then the rules they rest on.
    /// </summary>
    public class RoomCheckTests
    {
        // Office 100 holds a one-wall inner loop (44) and a four-wall light well (45-48) and encloses
        // the Closet 103, which is 8 ft high under a 12 ft storey; Storage 101 is unplaced, Lobby 102
        // not enclosed, Attic 104 sits on the top level. Space 111 is in the Office under another
        // name, 112 unplaced, 113 not enclosed and in no room.
        internal const string Rooms = @"
<AreaVolumeSettings id='6' computeVolumes='false' rooms='Finish'/>
<Level id='1' name='Level 1' elevation='0'/><Level id='2' name='Level 2' elevation='12'/><Level id='3' name='Roof' elevation='24'/>
<Phase id='10' name='New Construction'/>
<View id='20' name='Level 1' type='FloorPlan' level='1' phase='10' hides='41 120'/>
<View id='21' name='Level 2' type='FloorPlan' level='2' phase='10'/>
<View id='22' name='South' type='Elevation' phase='10' hides='43'/>
<Wall id='40' level='1' roomBounding='true'/><Wall id='41' level='1' roomBounding='true'/><Wall id='42' level='1' roomBounding='true'/><Wall id='43' level='1' roomBounding='true'/>
<Wall id='44' name='Column wrap' level='1' roomBounding='true'/>
<Wall id='45' level='1' roomBounding='true'/><Wall id='46' level='1' roomBounding='true'/><Wall id='47' level='1' roomBounding='true'/><Wall id='48' level='1' roomBounding='true'/>
<Element id='120' name='Section box' category='OST_SectionBox'/>
<Room id='100' name='Office' number='101' level='1' phase='10' location='5,5' upperLevel='2' upperOffset='0'>
  <Loop points='0,0;20,0;20,15;0,15' elements='40 41 42 43'/>
  <Loop points='9,6;11,6;11,8;9,8' elements='44 44 44 44'/>
  <Loop points='14,9;17,9;17,12;14,12' elements='45 46 47 48'/>
</Room>
<Room id='101' name='Storage' number='102' level='1' phase='10'/>
<Room id='102' name='Lobby' number='103' level='1' phase='10' location='30,5'/>
<Room id='103' name='Closet' number='104' level='1' phase='10' location='3,3' upperLevel='1' upperOffset='8'><Loop points='2,2;4,2;4,4;2,4'/></Room>
<Room id='104' name='Attic' number='301' level='3' phase='10' location='5,5' upperLevel='3' upperOffset='4'><Loop points='0,0;20,0;20,15;0,15'/></Room>
<Space id='110' name='Office' number='101' level='1' phase='10' location='5,5'><Loop points='0,0;20,0;20,15;0,15'/></Space>
<Space id='111' name='Open Area' number='101B' level='1' phase='10' location='15,10'><Loop points='12,6;20,6;20,15;12,15'/></Space>
<Space id='112' name='Void' number='900' level='1' phase='10'/>
<Space id='113' name='Porch' number='901' level='1' phase='10' location='30,5'/>";

        internal static List<int> Tags(CheckResult r)
        {
            return r.ItemsNode.Nodes.Cast<TreeNode>().SelectMany(all).Where(n => n.Tag is int).Select(n => (int)n.Tag).ToList();
        }

        private static IEnumerable<TreeNode> all(TreeNode n)
        {
            return new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(all));
        }

        /// <summary>Corrects the result in one transaction on its document, as the results window does.</summary>
        internal static void Correct(CheckResult r)
        {
            Document doc = r.Document.GetRevitDoc();
            Transaction t = new Transaction(doc, "Model Review: " + r.Name);
            t.Start();
            r.CheckDefinition.Correct(r);
            t.Commit();
        }

        internal static CheckResult Run(string model, Check check, out SessionManager sm)
        {
            sm = TestHost.Session(TestHost.OpenXml(model));
            return TestHost.Run(sm, check);
        }

        private static CheckResult Run(Check check, out Document doc, string model = Rooms)
        {
            SessionManager sm;
            CheckResult r = Run(model, check, out sm);
            doc = sm.CurrentModel.GetRevitDoc();
            Assert.DoesNotMatch("%[A-Za-z]+%", r.OutputMessage);
            return r;
        }

        [Fact]
        public void UnplacedRoomsFlagsTheRoomWithoutLocationAndDeletesIt()
        {
            Document doc;
            CheckResult r = Run(TestHost.NewCheck("UnPlacedRooms"), out doc);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 101 }, Tags(r));
            Assert.Contains("<TD>101</TD><TD>Storage</TD>", r.OutputMessage);
            Correct(r);
            Assert.Null(doc.GetElement(new ElementId(101)));
            Assert.NotNull(doc.GetElement(new ElementId(102)));
        }
    }
}
