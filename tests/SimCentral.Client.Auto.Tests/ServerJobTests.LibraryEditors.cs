/*
 * Exercises the library's model and fluid editors without their views, through the client data
 * model calls those editors make. Each test starts a library named Mine. The model tests build it
 * through LibraryModel, which adds Var1, Var2 and one equation. Each test makes one edit with
 * UpdateValueOnServer or a property set and waits through Until for the change to come back. It
 * then checks the edit a second way: a solve of a simulation that uses the model, a later edit
 * after a rename, or the exported library file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The library's model and fluid editors, through the calls their Add commands, rows and grids make on the client
    /// data model.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task An_equations_formula_typed_in_the_model_editor_is_saved_and_a_simulation_with_the_model_solves_with_it()
        {
            await WithServer(async sc =>
            {
                var model = await LibraryModel();
                var equation = (Equation)await Until(() => Task.FromResult(model.Equations.FirstOrDefault()));

                Assert.True(await equation.UpdateValueOnServer("Formula", "Var2 = 2 * Var1"));

                // The formula is read back only once it is no longer empty, so the assertion sees
                // the value the server returned rather than the empty starting one.
                Assert.Equal("Var2 = 2 * Var1", await Until(() => Task.FromResult(equation.Formula), formula => formula != string.Empty));
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                // The model is added by the library path Lib:Mine. plus the type's name, so the
                // simulation solves with the edited type itself.
                string custom = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:Mine." + model.Name, 0, 0, 60000);
                var variables = sc.GetService<IVariableManager>();
                await variables.SetVariableSpecification(sim, custom + ".Var1", true);
                await variables.SetVariableValue(sim, custom + ".Var1", 3.0);
                // With Var1 specified as 3, Var2 comes out as 2 * 3 = 6 only if the solver uses
                // the formula that was saved.
                Assert.Equal(6.0, await variables.GetVariableValue(sim, custom + ".Var2"));
            });
        }

        [Fact]
        public async Task A_fluids_method_chosen_in_the_fluid_editor_is_saved()
        {
            await WithServer(async sc =>
            {
                ServerFactory.ClientDataAccess.CreateLibrary("Mine");
                var library = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("Mine")));
                await library.CreateItemType("FluidType");
                var fluid = await Until(() => Task.FromResult(library.FluidTypes.FirstOrDefault()));
                // The fluid type's method rows are display items, and the one named System is the
                // row whose text the editor sets.
                var system = (FluidDisplayItem)await Until(() => Task.FromResult(fluid.FluidMethodDisplayItems.FirstOrDefault(item => item.Name == "System")));

                Assert.True(await system.UpdateValueOnServer("TextValue", "Wilson"));

                Assert.Equal("Wilson", await Until(() => Task.FromResult(system.TextValue), method => method == "Wilson"));
            });
        }

        [Fact]
        public async Task A_variable_renamed_in_the_model_editor_takes_its_new_name_and_a_later_edit()
        {
            await WithServer(async sc =>
            {
                var model = await LibraryModel();
                var variable = (Variable)model.Variables.First(v => v.Name == "Var1");

                Assert.True(await variable.UpdateValueOnServer("Rename", "X"));

                Assert.Equal("X", await Until(() => Task.FromResult(variable.Name), name => name == "X"));
                // The description edit is started but not awaited directly; racing it against a 60
                // second delay makes the test fail, not hang, if the edit never completes after
                // the rename.
                var described = variable.UpdateValueOnServer("Description", "d");
                Assert.Same(described, await Task.WhenAny(described, Task.Delay(60000)));
                Assert.Equal("d", await Until(() => Task.FromResult(variable.Description), description => description == "d"));
            });
        }

        [Fact]
        public async Task A_conditions_expression_typed_in_the_model_editor_is_saved_with_the_model_type()
        {
            await WithServer(async sc =>
            {
                var model = await LibraryModel();
                Assert.True(model.CreateObject("Condition"));
                var condition = (ConditionDeclaration)await Until(() => Task.FromResult(model.ConditionDeclarations.FirstOrDefault()));

                // The condition is edited through GuiExpression and checked through
                // ServerExpression, so the wait ends only when the server's copy holds the text.
                condition.GuiExpression = "Var1 > 0";

                await Until(() => Task.FromResult(condition.ServerExpression), expression => expression == "Var1 > 0");
                // The library is exported to a uniquely named temp file, and the saved Condition
                // element is found by the condition's name. The file is deleted before the final
                // assertion, so a wrong expression still leaves no file behind.
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".libx");
                await ServerFactory.ClientDataModel.LibraryManager.ExportLibrary("Mine", file);
                XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                var saved = XDocument.Load(file).Descendants(ns + "Condition").Single(c => (string)c.Element(ns + "Name") == condition.Name);
                File.Delete(file);
                Assert.Equal("Var1 > 0", (string)saved.Element(ns + "Expression"));
            });
        }

        /// <summary>
        /// A new library "Mine" with a model type, to which the model editor's Add commands add two variables (Var1, Var2)
        /// and an equation.
        /// </summary>
        private static async Task<IModel> LibraryModel()
        {
            ServerFactory.ClientDataAccess.CreateLibrary("Mine");
            var library = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("Mine")));
            await library.CreateItemType("Model");
            var model = await Until(() => Task.FromResult(library.Models.FirstOrDefault()));
            // Each pair is an object type and the count of that type expected once it is added.
            // The second Variable waits for a count of two, so each add is confirmed before the
            // next one starts.
            foreach (var (type, count) in new[] { ("Variable", 1), ("Variable", 2), ("Equation", 1) })
            {
                Assert.True(model.CreateObject(type));
                await Until(() => Task.FromResult(type == "Variable" ? model.Variables.Count : model.Equations.Count), added => added == count);
            }

            return model;
        }
    }
}
