/*
 * Builds small models from XML, runs each room, space, energy, clean-up and visibility check
 * through the test host, and corrects the result by calling the check definition directly. Run
 * rejects any status other than Passed or Failed, and any report that still holds a %token%. Tags
 * flattens a result's item tree into the integer element ids it carries, in tree order. Facts
 * exercise each check and its correction on the shared model. Theories vary one rule at a time on
 * tiny models. The last test round-trips non-default settings through a check file and expects
 * identical results and identical file text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Windows.CheckDetailControls;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The room, space, energy, clean-up and visibility checks, each run through RunAll on
    /// a small model and corrected as the results window does; then the rules they rest on.
    /// </summary>
    public class RoomCheckTests
    {
        // Office 100 holds a one-wall inner loop (44) and a four-wall light well (45-48) and encloses
        // the Closet 103, 8 ft high under a 12 ft storey; Storage 101 is unplaced, Lobby 102 not
        // enclosed, Attic 104 is on the top level. Space 111 lies in the Office under another name,
        // 112 is unplaced, 113 not enclosed and in no room. Door 211 duplicates 210 (212 is mirrored,
        // 213 of another type); window 232 glazes with opaque "Glass". Level 1 has a circuit without
        // a room (level 2 has no rooms at all; two external file references let the plan topologies
        // be read). View 20 hides wall 41 and a section box.
        internal const string Model = @"<ExternalFiles ids='40 41'/>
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
<Room id='102' name='Lobby' number='103' level='1' phase='10' location='30,5' upperLevel='2' upperOffset='0'/>
<Room id='103' name='Closet' number='104' level='1' phase='10' location='3,3' upperLevel='1' upperOffset='8'><Loop points='2,2;4,2;4,4;2,4'/></Room>
<Room id='104' name='Attic' number='301' level='3' phase='10' location='5,5' upperLevel='3' upperOffset='4'><Loop points='0,0;20,0;20,15;0,15'/></Room>
<Space id='110' name='Office' number='101' level='1' phase='10' location='5,5'><Loop points='0,0;20,0;20,15;0,15'/></Space>
<Space id='111' name='Open Area' number='101B' level='1' phase='10' location='15,10'><Loop points='12,6;20,6;20,15;12,15'/></Space>
<Space id='112' name='Void' number='900' level='1' phase='10'/>
<Space id='113' name='Porch' number='901' level='1' phase='10' location='30,5'/>
<Material id='30' name='Glass' transparency='0'/><Material id='31' name='Glazing clear' transparency='80'/><Material id='32' name='Concrete' transparency='0'/>
<Family id='200' name='Door' category='OST_Doors'/><FamilySymbol id='201' name='900' family='200'/><FamilySymbol id='202' name='1000' family='200'/>
<FamilyInstance id='210' symbol='201' level='1' location='10,0' createdPhase='10'/>
<FamilyInstance id='211' symbol='201' level='1' location='10.005,0' createdPhase='10'/>
<FamilyInstance id='212' symbol='201' level='1' location='10,0' mirrored='true' createdPhase='10'/>
<FamilyInstance id='213' symbol='202' level='1' location='10,0' createdPhase='10'/>
<Family id='230' name='Window' category='OST_Windows'/>
<FamilySymbol id='231' name='W1' family='230'><Geometry><Solid>
  <Face material='30'><Loop points='0,0,3;3,0,3;3,0,7;0,0,7'/></Face><Face material='32'><Loop points='0,0,2.8;3,0,2.8;3,0.3,2.8;0,0.3,2.8'/></Face>
</Solid></Geometry></FamilySymbol>
<FamilyInstance id='232' symbol='231' level='1' location='20,7' createdPhase='10'/><FamilyInstance id='233' symbol='231' level='1' location='0,7' createdPhase='10'/>
<Family id='240' name='Curtain Panel' category='OST_Windows'/>
<FamilySymbol id='241' name='P1' family='240'><Geometry><Face material='31'><Loop points='0,0,0;3,0,0;3,0,7;0,0,7'/></Face></Geometry></FamilySymbol>
<FamilyInstance id='242' symbol='241' level='1' location='5,15' createdPhase='10'/>
<PlanTopology level='1' phase='10'>
  <Circuit area='300' sides='4' hasRoom='true' outline='0,0;20,0;20,15;0,15'/>
  <Circuit area='60' sides='5' hasRoom='false' outline='20,0;26,0;26,10;20,10'/>
</PlanTopology>
<PlanTopology level='2' phase='10'><Circuit area='50' sides='4' hasRoom='false' outline='0,0;5,0;5,10;0,10'/></PlanTopology>";

        /// <summary>
        /// Starts from the children of ItemsNode, so the root is never counted. It walks each
        /// subtree parent-first and keeps only nodes whose Tag is a boxed int, so an expected list
        /// such as room 100 followed by walls 44 to 48 depends on this order.
        /// </summary>
        internal static List<int> Tags(CheckResult r)
        {
            return r.ItemsNode.Nodes.Cast<TreeNode>().SelectMany(All).Where(n => n.Tag is int).Select(n => (int)n.Tag).ToList();
        }

        /// <summary>
        /// Yields the node itself and then, recursively, every node under each child in order,
        /// which gives a depth-first preorder walk.
        /// </summary>
        internal static IEnumerable<TreeNode> All(TreeNode n)
        {
            return new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(All));
        }

        /// <summary>Corrects the result as the results window does; the correction runs its own transaction.</summary>
        internal static void Correct(CheckResult r)
        {
            // Unlike the results window, nothing waits for the host's Idling event, so the model
            // has already changed when the next assertion runs.
            r.CheckDefinition.Correct(r);
        }

        internal static SessionManager Open(string model = Model, string title = "Test.rvt", string attributes = "")
        {
            // With no arguments it opens the shared room model titled Test.rvt; attributes are
            // passed through to OpenXml unchanged.
            return TestHost.Session(TestHost.OpenXml(model, title, attributes));
        }

        /// <summary>Runs the check through RunAll on the session's model; its report must have every token filled.</summary>
        internal static CheckResult Run(SessionManager sm, Check check)
        {
            CheckResult r = TestHost.Run(sm, check);
            // Any other status, such as one for a check that could not run, fails here with the
            // status and the report in the message.
            Assert.True(r.Status == CheckResult.StatusEnum.Passed || r.Status == CheckResult.StatusEnum.Failed, r.Status + ": " + r.OutputMessage);
            Assert.DoesNotMatch("%[A-Za-z]+%", r.OutputMessage);
            return r;
        }

        private static T New<T>() where T : Check
        {
            // The check is created by the simple name of T, so that name must be one
            // TestHost.NewCheck knows.
            return (T)TestHost.NewCheck(typeof(T).Name);
        }

        internal static Element El(CheckResult r, int id)
        {
            // Returns null once an element has been deleted, which the deleting corrections rely
            // on.
            return r.Document.GetRevitDoc().GetElement(new ElementId(id));
        }

        [Fact]
        public void AllCircuitsHaveRoomsFlagsTheEmptyCircuitOnALevelWithRoomsAndPlacesARoomInIt()
        {
            SessionManager sm = Open();
            // Only level 1 has rooms, so its 5-sided roomless circuit is reported, while the
            // roomless circuit on level 2 is skipped.
            CheckResult r = Run(sm, New<AllCircuitsHaveRooms>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            TreeNode level = Assert.Single(r.ItemsNode.Nodes.Cast<TreeNode>());
            Assert.Contains("Level 1", level.Text);
            Assert.Contains(BIMStandardsManager.Resources.CheckResources.String_CircuitSides + " 5 /", Assert.Single(level.Nodes.Cast<TreeNode>()).Text);
            Correct(r);
            List<Room> rooms = new FilteredElementCollector(r.Document.GetRevitDoc()).OfClass(typeof(Room)).Cast<Room>().ToList();
            Room added = rooms.Last();
            Assert.Equal(6, rooms.Count);
            Assert.Equal(1, added.LevelId.IntegerValue);
            // The new room sits on level 1 at X 23, the middle of the circuit outline's x range
            // from 20 to 26.
            Assert.Equal(23, ((LocationPoint)added.Location).Point.X, 6);
        }

        [Fact]
        public void NumberOfRoomsCountsTheFilteredRoomsAgainstTheTarget()
        {
            SessionManager sm = Open();
            NumberOfRooms check = New<NumberOfRooms>();
            check.Operator = NumberOfRooms.OperatorEnum.LessThanOrEqual;
            check.NumTarget = 4;
            // The model has five rooms, 100 to 104, so "at most 4" fails, and the report quotes
            // the count 5.
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 100, 101, 102, 103, 104 }, Tags(r));
            Assert.Contains(" 5 ", r.OutputMessage);
            // the unplaced and the unenclosed room are the ones such a filter keeps
            check = New<NumberOfRooms>();
            check.Filter.AddExpression(check.Filter.CreateFromGUI(RoomElementFilter.ID_IsUnPlaced, FilterExpression.Operator.EqualTo, BIMStandardsManager.Helpers.FilterHelper.ID_TRUE));
            Assert.Equal(new[] { 101 }, Tags(Run(sm, check)));
            check = New<NumberOfRooms>();
            check.Filter.AddExpression(check.Filter.CreateFromGUI(RoomElementFilter.ID_IsUnEnclosed, FilterExpression.Operator.EqualTo, BIMStandardsManager.Helpers.FilterHelper.ID_TRUE));
            Assert.Equal(new[] { 102 }, Tags(Run(sm, check)));
        }

        [Fact]
        public void NumberOfSpacesCountsTheFilteredSpacesAgainstTheTarget()
        {
            SessionManager sm = Open();
            NumberOfSpaces check = New<NumberOfSpaces>();
            check.Operator = NumberOfSpaces.OperatorEnum.Equals;
            check.NumTarget = 4;
            // All four spaces, 110 to 113, are counted, so Equals 4 passes; the unenclosed Porch
            // still gets a row with its id, name, number and level.
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Passed, r.Status);
            Assert.Equal(new[] { 110, 111, 112, 113 }, Tags(r));
            Assert.Contains("<TD>113</TD><TD>Porch</TD><TD>901</TD><TD>Level 1</TD>", r.OutputMessage);
        }

        [Fact]
        public void RoomCalculationSettingsWantsCenterBoundariesAndVolumesAndCorrectsBoth()
        {
            SessionManager sm = Open();
            // The model has volumes off and a Finish boundary, so the default check fails;
            // correction turns volumes on and sets a Center boundary, and a rerun passes.
            CheckResult r = Run(sm, New<RoomCalculationSettings>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Correct(r);
            AreaVolumeSettings s = AreaVolumeSettings.GetAreaVolumeSettings(r.Document.GetRevitDoc());
            Assert.True(s.ComputeVolumes);
            Assert.Equal(SpatialElementBoundaryLocation.Center, s.GetSpatialElementBoundaryLocation(SpatialElementType.Room));
            Assert.Equal(CheckResult.StatusEnum.Passed, Run(sm, New<RoomCalculationSettings>()).Status);
        }

        [Fact]
        public void RoomCalculationSettingsKeepsTheBoundaryLocationChosenInTheEditor()
        {
            RoomCalculationSettings check = New<RoomCalculationSettings>();
            // With ValidComputeOption off, the model's computeVolumes false no longer fails the
            // check, so only the boundary location is judged.
            check.ValidComputeOption = false;
            RoomCalcSettingDetails editor = new RoomCalcSettingDetails();
            editor.InitializeUI(check);
            ((ComboBox)editor.Controls.Find("cbBoundaryOption", true)[0]).SelectedItem = "Finish";
            // PublishDetails writes the combo box choice back into the check, so the check now
            // wants a Finish boundary and passes on the shared model.
            editor.PublishDetails();
            Assert.Equal(CheckResult.StatusEnum.Passed, Run(Open(), check).Status);
            // Changing the model's room boundary to Center makes the same check fail, and
            // correction restores Finish.
            SessionManager sm = Open(Model.Replace("rooms='Finish'", "rooms='Center'"));
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Correct(r);
            Assert.Equal(SpatialElementBoundaryLocation.Finish, AreaVolumeSettings.GetAreaVolumeSettings(r.Document.GetRevitDoc()).GetSpatialElementBoundaryLocation(SpatialElementType.Room));
            string file = Path.Combine(TestHost.TempFolder(), "calc.bcf");
            // The boundary choice is saved to a check file, read into a fresh session on the
            // corrected document, and must reappear in a new editor.
            sm.WriteChecks(file);
            SessionManager reloaded = TestHost.Session(r.Document.GetRevitDoc());
            reloaded.ReadChecks(file);
            editor = new RoomCalcSettingDetails();
            editor.InitializeUI(reloaded.AllChecks[0]);
            Assert.Equal("Finish", ((ComboBox)editor.Controls.Find("cbBoundaryOption", true)[0]).SelectedItem);
        }

        [Fact]
        public void RoomEnclosingRoomFlagsTheRoomThatHoldsAnother()
        {
            SessionManager sm = Open();
            // Closet 103, spanning 2 to 4 on both axes, lies inside the Office outline of 0 to 20
            // by 0 to 15, and at 8 ft it stays under the 12 ft storey, so the tags list the
            // enclosing room and then the enclosed one.
            CheckResult r = Run(sm, New<RoomEnclosingRoom>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 100, 103 }, Tags(r));
        }

        [Fact]
        public void RoomHeightLevelsFlagsTheRoomBelowTheNextLevelAndRaisesItsUpperLimit()
        {
            SessionManager sm = Open();
            // The Closet's upper limit is level 1 plus 8, which falls short of level 2 at 12, so
            // only room 103 is flagged; the report shows 8.00 against 12.00 taken from the level.
            CheckResult r = Run(sm, New<RoomHeightLevels>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 103 }, Tags(r));
            Assert.Contains("<TD>103</TD><TD>104</TD><TD>Closet</TD><TD>Level 1</TD><TD>8.00</TD><TD>12.00(Level)</TD>", r.OutputMessage);
            // the metric model's tree shows the heights in centimetres
            Assert.Contains(": 365.76 cm / ", All(r.ItemsNode).Single(n => Equals(n.Tag, 103)).Text);
            // Correction moves the upper limit to level 2 with a zero offset, which gives a height
            // of 12.
            Correct(r);
            Element closet = El(r, 103);
            Assert.Equal(2, closet.get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).AsElementId().IntegerValue);
            Assert.Equal(0.0, closet.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).AsDouble());
            Assert.Equal(12.0, closet.get_Parameter(BuiltInParameter.ROOM_HEIGHT).AsDouble(), 6);
        }

        [Fact]
        public void RoomInnerBoundariesFlagsTheRoomWithInnerLoopsAndUnboundsOnlyTheSmallLoops()
        {
            SessionManager sm = Open();
            CheckResult r = Run(sm, New<RoomInnerBoundaries>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            // Wall 44 appears once although its loop lists it four times, so repeated boundary
            // elements are collapsed; the light-well walls 45 to 48 follow it.
            Assert.Equal(new[] { 100, 44, 45, 46, 47, 48 }, Tags(r));
            // After correction, only the one-wall 2×2 loop (wall 44) stops bounding rooms; the 3×3
            // four-wall well and outer wall 40 keep their bounding.
            Correct(r);
            Assert.Equal(new[] { 0, 1, 1, 1, 1, 1 }, new[] { 44, 45, 46, 47, 48, 40 }
                .Select(id => El(r, id).get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger()));
        }

        [Fact]
        public void SpaceMatchesRoomFlagsTheSpaceNamedOtherThanItsRoomAndRenamesIt()
        {
            SessionManager sm = Open();
            // Space 111's outline, 12 to 20 by 6 to 15, lies inside the Office room but is named
            // Open Area, while space 110 matches its room and passes.
            CheckResult r = Run(sm, New<SpaceMatchesRoom>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 111 }, Tags(r));
            Assert.Contains("<TD>111</TD><TD>Open Area</TD><TD>101B</TD><TD>Office</TD><TD>101</TD>", r.OutputMessage);
            // The correction renames the space to Office but leaves its number 101B alone.
            Correct(r);
            Assert.Equal("Office", El(r, 111).Name);
            Assert.Equal("101B", ((SpatialElement)El(r, 111)).Number);
            // a space renumbered with a suffix takes none that a later space already carries
            sm = Open("<Level id='1' name='L1' elevation='0'/><Phase id='10' name='P'/>" +
                "<Room id='100' name='Office' number='101' level='1' phase='10' location='5,5'><Loop points='0,0;10,0;10,10;0,10'/></Room>" +
                "<Space id='110' name='Office' number='999' level='1' phase='10' location='3,3'><Loop points='0,0;5,0;5,10;0,10'/></Space>" +
                "<Space id='111' name='Office' number='101A' level='1' phase='10' location='7,7'><Loop points='5,0;10,0;10,10;5,10'/></Space>");
            // Both spaces lie in room 101; with suffixes allowed, correcting space 110 (number
            // 999) must give it 101B, because 101A is already taken by space 111.
            SpaceMatchesRoom check = New<SpaceMatchesRoom>();
            check.AllowSuffixes = true;
            r = Run(sm, check);
            Correct(r);
            Assert.Equal("101B", ((SpatialElement)El(r, 110)).Number);
        }

        [Fact]
        public void UnplacedRoomsFlagsTheRoomWithoutLocationAndDeletesIt()
        {
            SessionManager sm = Open();
            // Storage 101 has no location and is deleted; Lobby 102 is placed but unenclosed, so
            // this check keeps it.
            CheckResult r = Run(sm, New<UnPlacedRooms>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 101 }, Tags(r));
            Assert.Contains("<TD>101</TD><TD>Storage</TD>", r.OutputMessage);
            Correct(r);
            Assert.Null(El(r, 101));
            Assert.NotNull(El(r, 102));
        }

        [Fact]
        public void UnenclosedRoomsFlagsThePlacedRoomWithoutBoundaryAndUnplacesIt()
        {
            SessionManager sm = Open();
            UnenclosedRooms check = New<UnenclosedRooms>();
            // With UnplaceRooms chosen, the Lobby is kept but loses its location; the enclosed
            // Office keeps its own.
            check.CorrectionRequirement = UnenclosedRooms.CorrectRequirement.UnplaceRooms;
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 102 }, Tags(r));
            Correct(r);
            Assert.Null(El(r, 102).Location);
            Assert.NotNull(El(r, 100).Location);
        }

        [Fact]
        public void UnplacedSpacesFlagsTheSpaceWithoutLocationAndDeletesIt()
        {
            SessionManager sm = Open();
            // Only space 112 lacks a location; space 113 is placed but unenclosed, so it survives.
            CheckResult r = Run(sm, New<UnPlacedSpaces>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 112 }, Tags(r));
            Correct(r);
            Assert.Null(El(r, 112));
            Assert.NotNull(El(r, 113));
        }

        [Fact]
        public void UnenclosedSpacesFlagsThePlacedSpaceWithoutBoundaryAndDeletesIt()
        {
            SessionManager sm = Open();
            // Space 113 is placed at 30,5 with no boundary loop and is deleted; unplaced space 112
            // is left for the unplaced-space check.
            CheckResult r = Run(sm, New<UnenclosedSpaces>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 113 }, Tags(r));
            Assert.Contains("<TD>113</TD><TD>Porch</TD>", r.OutputMessage);
            Correct(r);
            Assert.Null(El(r, 113));
            Assert.NotNull(El(r, 112));
        }

        [Fact]
        public void ProtoGlassCheckFlagsTheOpaqueGlassAndOneInstanceOfTheFamilyUsingIt()
        {
            SessionManager sm = Open();
            // Material Glass (30) has transparency 0 and is used on a face of W1; the curtain
            // panel's Glazing clear at transparency 80 is not reported.
            CheckResult r = Run(sm, New<ProtoGlassCheck>());
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            TreeNode material = Assert.Single(r.ItemsNode.Nodes.Cast<TreeNode>());
            Assert.Contains("Glass", material.Text);
            // Windows 232 and 233 share symbol W1, yet only 232 is tagged, so one instance stands
            // for the family.
            Assert.Equal(new[] { 232 }, Tags(r));
            Assert.Contains("<TD>Glass</TD><TD>30</TD><TD>0</TD><TD>1</TD>", r.OutputMessage);
        }

        [Fact]
        public void ViewsWithHiddenElementsListsWhatEachChosenViewHidesAndUnhidesIt()
        {
            SessionManager sm = Open();
            ViewsWithHiddenElements check = New<ViewsWithHiddenElements>();
            ((ViewFilter)check.Filter).SetSubTypes(new[] { "FloorPlan" });
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 20, 41 }, Tags(r));
            Correct(r);
            Autodesk.Revit.DB.View plan = (Autodesk.Revit.DB.View)El(r, 20);
            Assert.False(El(r, 41).IsHidden(plan));
            // Elevation 22 was outside the filter, so the correction leaves wall 43 hidden there.
            Assert.True(El(r, 43).IsHidden((Autodesk.Revit.DB.View)El(r, 22)));
        }

        [Fact]
        public void DuplicateElementsFlagsTheInstanceOnTopOfAnotherOfItsTypeAndDeletesIt()
        {
            SessionManager sm = Open();
            DuplicateElements check = New<DuplicateElements>();
            // With 0.01 ft allowed, door 211 at 0.005 ft from door 210 is a duplicate; 212 is
            // mirrored and 213 uses another symbol, so neither is a duplicate.
            check.LinearTolerance = 0.01;
            check.LinearUnit = DuplicateElements.LinearUnitEnum.Decimal_Feet;
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(new[] { 210, 211 }, Tags(r));
            Correct(r);
            // The correction deletes the later instance 211 and keeps 210.
            Assert.Null(El(r, 211));
            Assert.All(new[] { 210, 212, 213 }, id => Assert.NotNull(El(r, id)));
            // a duplicate that can no longer be deleted fails the correction instead of passing unseen
            Assert.Throws<ApplicationException>(() => Correct(r));
            // stacked columns in a model other than the active one stand on their own levels
            TestHost.OpenXml("", "Other.rvt");
            // In this column template, {0} is the element id, {1} is the base level (used for both
            // the level attribute and the base parameter), and {2} is the top level.
            string column = "<FamilyInstance id='{0}' symbol='201' level='{1}' location='0,0'><Param builtIn='FAMILY_BASE_LEVEL_PARAM' value='{1}'/>" +
                "<Param builtIn='FAMILY_TOP_LEVEL_PARAM' value='{2}'/><Param builtIn='FAMILY_BASE_LEVEL_OFFSET_PARAM' value='0'/><Param builtIn='FAMILY_TOP_LEVEL_OFFSET_PARAM' value='0'/></FamilyInstance>";
            sm = Open("<Level id='901' name='L1' elevation='0'/><Level id='902' name='L2' elevation='12'/><Level id='903' name='L3' elevation='24'/>" +
                "<Family id='200' name='Column' category='OST_StructuralColumns'/><FamilySymbol id='201' name='C' family='200'/>" +
                string.Format(column, 210, 901, 902) + string.Format(column, 211, 902, 903), "Columns.rvt");
            check = New<DuplicateElements>();
            Assert.Empty(Tags(Run(sm, check)));
        }

        // ---- the rules the checks rest on ----

        [Theory]
        [InlineData("NumberOfRooms", "Equals", 5, true)]
        [InlineData("NumberOfRooms", "Equals", 4, false)]
        [InlineData("NumberOfRooms", "LessThan", 5, false)]
        [InlineData("NumberOfSpaces", "GreaterThan", 4, false)]
        [InlineData("NumberOfSpaces", "GreaterThan", 3, true)]
        [InlineData("NumberOfSpaces", "LessThanOrEqual", 4, true)]
        [InlineData("NumberOfFamilies", "GreaterThanOrEqual", 3, true)]
        [InlineData("NumberOfFamilies", "GreaterThanOrEqual", 4, false)]
        [InlineData("NumberOfFamilies", "IsNot", 3, false)]
        [InlineData("NumberOfFamilies", "LessThan", 4, true)]
        public void CountChecksCompareTheCountWithTheTargetByTheirOperator(string type, string op, int target, bool passes)
        {
            SessionManager sm = Open();
            Check check = TestHost.NewCheck(type);
            // Operator and NumTarget are set by reflection because each count check declares its
            // own operator enum; the model has 5 rooms, 4 spaces and 3 families (Door, Window,
            // Curtain Panel), so for example "LessThan 4" passes on families.
            System.Reflection.PropertyInfo p = check.GetType().GetProperty("Operator");
            p.SetValue(check, Enum.Parse(p.PropertyType, op));
            check.GetType().GetProperty("NumTarget").SetValue(check, target);
            Assert.Equal(passes, Run(sm, check).Status == CheckResult.StatusEnum.Passed);
        }

        private static string heightModel(string room, string ceilingZ)
        {
            // The room argument is spliced into the level attribute and closes its quote itself,
            // so a value such as "1' upperLevel='2' upperOffset='0" adds the upper-limit
            // attributes. A null ceilingZ leaves out the ceiling; otherwise a flat 10×10 ceiling
            // face sits at that height on level 1.
            return "<Level id='1' name='L1' elevation='0'/><Level id='2' name='L2' elevation='12'/><Phase id='10' name='P'/>" +
                "<Room id='100' name='R' number='1' level='" + room + "' phase='10' location='5,5'><Loop points='0,0;10,0;10,10;0,10'/></Room>" +
                (ceilingZ == null ? "" : "<HostObject id='50' name='Ceiling' category='OST_Ceilings' level='1'><Geometry><Solid><Face><Loop points='0,0," +
                ceilingZ + ";10,0," + ceilingZ + ";10,10," + ceilingZ + ";0,10," + ceilingZ + "'/></Face></Solid></Geometry></HostObject>");
        }

        [Theory]
        [InlineData("1' upperLevel='2' upperOffset='0", false, null, 0.0)]        // reaches the next level
        [InlineData("1' upperLevel='1' upperOffset='11.9995", false, null, 0.0)]  // within 0.001 of it
        [InlineData("1' upperLevel='1' upperOffset='11.99", false, null, 12.0)]   // short of it: raised to the next level
        [InlineData("2' upperLevel='2' upperOffset='1", false, null, 0.0)]        // top level: nothing to reach
        [InlineData("1' upperLevel='2' upperOffset='0", true, "14", 14.0)]       // a ceiling above the next level is the target
        [InlineData("1' upperLevel='2' upperOffset='0", true, "9", 0.0)]         // a lower ceiling does not lower it
        [InlineData("1' upperLevel='1' upperOffset='10", false, "14", 12.0)]     // geometry ignored unless asked for
        public void RoomHeightTargetIsTheNextLevelOrAHigherRoofOrCeilingAbove(string room, bool geometry, string ceilingZ, double correctedHeight)
        {
            SessionManager sm = Open(heightModel(room, ceilingZ));
            RoomHeightLevels check = New<RoomHeightLevels>();
            check.TestForGeometry = geometry;
            CheckResult r = Run(sm, check);
            // A correctedHeight of 0.0 marks a room that must pass and needs no correction; any
            // other value means the room fails and must have that height after correction.
            Assert.Equal(correctedHeight == 0.0, r.Status == CheckResult.StatusEnum.Passed);
            if (correctedHeight == 0.0)
                return;
            Correct(r);
            Assert.Equal(correctedHeight, El(r, 100).get_Parameter(BuiltInParameter.ROOM_HEIGHT).AsDouble(), 6);
        }

        [Theory]
        [InlineData("Office", "101", true, true)]
        [InlineData("OFFICE", "101b", true, true)]    // names and suffixes compare without case
        [InlineData("Office", "101D", true, true)]
        [InlineData("Office", "101E", true, false)]   // not an allowed suffix
        [InlineData("Office", "10", true, false)]     // shorter than the room number
        [InlineData("Office", "1011", true, false)]
        [InlineData("Office", "102", true, false)]
        [InlineData("Office", "101B", false, false)]  // suffixes not allowed
        [InlineData("Office", "101", false, true)]
        [InlineData("Office 2", "101", false, false)]
        public void SpaceNumberMayCarryAnAllowedSuffixAfterTheRoomNumber(string name, string number, bool allowSuffixes, bool passes)
        {
            // Space 111, Hall, lies at 50,5 outside every room; because several cases still pass,
            // a space in no room does not fail the check.
            SessionManager sm = Open("<Level id='1' name='L1' elevation='0'/><Phase id='10' name='P'/>" +
                "<Room id='100' name='Office' number='101' level='1' phase='10' location='5,5'><Loop points='0,0;10,0;10,10;0,10'/></Room>" +
                "<Space id='110' name='" + name + "' number='" + number + "' level='1' phase='10' location='5,5'><Loop points='0,0;10,0;10,10;0,10'/></Space>" +
                "<Space id='111' name='Hall' number='7' level='1' phase='10' location='50,5'><Loop points='40,0;60,0;60,10;40,10'/></Space>");
            SpaceMatchesRoom check = New<SpaceMatchesRoom>();
            check.AllowSuffixes = allowSuffixes;
            Assert.Equal(passes, Run(sm, check).Status == CheckResult.StatusEnum.Passed);
        }

        [Theory]
        [InlineData(0.005, 0, false, "Decimal_Feet", 0.01, false, true)]
        [InlineData(0.5, 0, false, "Decimal_Feet", 0.5, false, false)]     // the tolerance itself is apart
        [InlineData(0.02, 0, false, "Decimal_Feet", 0.01, false, false)]
        [InlineData(0.02, 0, false, "Decimal_Meters", 0.01, false, true)]  // 0.01 m is 0.0328 ft
        [InlineData(0.04, 0, false, "Decimal_Meters", 0.01, false, false)]
        [InlineData(0, 0, true, "Decimal_Feet", 0.01, false, false)]        // a mirrored copy is no duplicate
        [InlineData(0, 0.05, false, "Decimal_Feet", 0.01, true, true)]      // within 0.1 degree
        [InlineData(0, 0.2, false, "Decimal_Feet", 0.01, true, false)]
        [InlineData(0, 90, false, "Decimal_Feet", 0.01, false, true)]       // rotation only counts when asked for
        public void DuplicatesLieWithinTheDistanceAndAngleTolerances(double dx, double rotation, bool mirrored, string unit, double tolerance, bool includeRotation, bool duplicate)
        {
            // Chair 211 is placed dx feet along x from chair 210, with the given rotation and
            // mirroring; the invariant culture keeps "." as the decimal mark inside the XML.
            SessionManager sm = Open("<Level id='1' name='L1' elevation='0'/><Family id='200' name='Chair' category='OST_Furniture'/><FamilySymbol id='201' name='C' family='200'/>" +
                "<FamilyInstance id='210' symbol='201' level='1' location='0,0'/>" +
                "<FamilyInstance id='211' symbol='201' level='1' location='" + dx.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                ",0' rotation='" + rotation.ToString(System.Globalization.CultureInfo.InvariantCulture) + "' mirrored='" + mirrored.ToString().ToLower() + "'/>");
            DuplicateElements check = New<DuplicateElements>();
            check.LinearTolerance = tolerance;
            check.LinearUnit = (DuplicateElements.LinearUnitEnum)Enum.Parse(typeof(DuplicateElements.LinearUnitEnum), unit);
            check.IncludeRotation = includeRotation;
            // The angular tolerance is fixed at 0.1 degrees, so a rotation of 0.05 stays within it
            // and 0.2 does not.
            check.AngularTolerance = 0.1;
            Assert.Equal(duplicate ? new[] { 210, 211 } : new int[0], Tags(Run(sm, check)));
        }

        [Theory]
        [InlineData(2, 8, "Enclosing2D", true)]
        [InlineData(2, 14, "Enclosing2D", true)]
        [InlineData(2, 14, "Enclosing3D", false)]  // in 3D the enclosed room must not rise above
        [InlineData(2, 8, "Enclosing3D", true)]
        [InlineData(18, 8, "Enclosing2D", false)]  // crossing the outline is not enclosure
        public void ARoomEnclosesAnotherWhollyInsideItsOutline(int x, int top, string option, bool encloses)
        {
            // Hall spans 0 to 20 by 0 to 15 and is 12 high, reaching level 2. Box spans x to x + 4
            // by 2 to 4 and is top feet high, so x = 18 reaches 22 and crosses the Hall edge at
            // 20.
            SessionManager sm = Open("<Level id='1' name='L1' elevation='0'/><Level id='2' name='L2' elevation='12'/><Phase id='10' name='P'/>" +
                "<View id='20' name='L1' type='FloorPlan' level='1' phase='10'/>" +
                "<Room id='100' name='Hall' number='1' level='1' phase='10' location='5,5' upperLevel='2'><Loop points='0,0;20,0;20,15;0,15'/></Room>" +
                "<Room id='101' name='Box' number='2' level='1' phase='10' location='" + (x + 1) + ",3' upperLevel='1' upperOffset='" + top + "'>" +
                "<Loop points='" + x + ",2;" + (x + 4) + ",2;" + (x + 4) + ",4;" + x + ",4'/></Room>");
            RoomEnclosingRoom check = New<RoomEnclosingRoom>();
            check.EnclosingOption = (RoomEnclosingRoom.RoomEnclosingOptionEnum)Enum.Parse(typeof(RoomEnclosingRoom.RoomEnclosingOptionEnum), option);
            Assert.Equal(encloses ? new[] { 100, 101 } : new int[0], Tags(Run(sm, check)));
        }

        [Fact]
        public void RoomCheckSettingsSurviveASaveAndReloadOfTheCheckFile()
        {
            SessionManager sm = Open();
            NumberOfRooms rooms = New<NumberOfRooms>();
            rooms.Operator = NumberOfRooms.OperatorEnum.GreaterThan;
            rooms.NumTarget = 4;
            NumberOfSpaces spaces = New<NumberOfSpaces>();
            spaces.Operator = NumberOfSpaces.OperatorEnum.LessThan;
            spaces.NumTarget = 5;
            RoomCalculationSettings calc = New<RoomCalculationSettings>();
            calc.CheckBoundary = false;
            calc.ValidComputeOption = false;
            RoomEnclosingRoom enclosing = New<RoomEnclosingRoom>();
            enclosing.EnclosingOption = RoomEnclosingRoom.RoomEnclosingOptionEnum.Enclosing3D;
            // Every check gets a non-default setting where it has one, so a reload that drops a
            // setting would change a verdict or a report.
            RoomHeightLevels height = New<RoomHeightLevels>();
            height.TestForGeometry = true;
            SpaceMatchesRoom space = New<SpaceMatchesRoom>();
            space.MatchName = false;
            space.SuffixesOnNumber = new StringLC(new List<string> { "B", "X" }, false);
            UnenclosedRooms unenclosed = New<UnenclosedRooms>();
            unenclosed.CorrectionRequirement = UnenclosedRooms.CorrectRequirement.UnplaceRooms;
            ViewsWithHiddenElements hidden = New<ViewsWithHiddenElements>();
            ((ViewFilter)hidden.Filter).SetSubTypes(new[] { "Elevation" });
            DuplicateElements duplicates = New<DuplicateElements>();
            duplicates.LinearTolerance = 0.001;
            duplicates.LinearUnit = DuplicateElements.LinearUnitEnum.Decimal_Feet;
            duplicates.IncludeRotation = true;
            duplicates.AngularTolerance = 2.5;
            duplicates.CheckOverlappingPhases = true;
            sm.AllChecks = new List<Check> { rooms, spaces, calc, enclosing, height, space, unenclosed, hidden, duplicates,
                New<AllCircuitsHaveRooms>(), New<RoomInnerBoundaries>(), New<UnPlacedRooms>(), New<UnPlacedSpaces>(), New<UnenclosedSpaces>(), New<ProtoGlassCheck>() };
            sm.RunAll(null);
            List<string> before = sm.CurrentSession.Checks.Select(c => c.Name + ": " + c.Status + " " + c.OutputMessage).ToList();
            // the settings turn the verdicts of the defaults round: these pass, the elevation view fails
            Assert.Equal("Passed Passed Passed Passed Failed Passed", string.Join(" ", new[] { 0, 1, 2, 5, 7, 8 }.Select(i => sm.CurrentSession.Checks[i].Status)));

            string file = Path.Combine(TestHost.TempFolder(), "rooms.bcf");
            sm.WriteChecks(file);
            SessionManager reloaded = TestHost.Session(sm.CurrentModel.GetRevitDoc());
            reloaded.ReadChecks(file);
            reloaded.RunAll(null);
            // The reloaded checks, run on the same document, must reproduce every name, status and
            // report exactly.
            Assert.Equal(before, reloaded.CurrentSession.Checks.Select(c => c.Name + ": " + c.Status + " " + c.OutputMessage));
            string again = Path.Combine(TestHost.TempFolder(), "again.bcf");
            reloaded.WriteChecks(again);
            // Writing the reloaded checks again must give the same file text, so the write and
            // read round trip loses nothing.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));
        }
    }
}
