Type.registerNamespace('MelneNix.WebControls.AJAX.ModalPopupAnimationExtender');

(function (namespace) {
	var behavior = namespace.ModalPopupAnimationBehavior = function (element) {
		behavior.initializeBase(this, [element]);
	};
	behavior.prototype = {
		initialize: function () {
			behavior.callBaseMethod(this, 'initialize');
			var popup = $find(this._ModalPopupBehaviorID);
			if (popup) {
				popup.add_shown(Function.createDelegate(this, function () { this._play(this._OnShown); }));
				popup.add_hidden(Function.createDelegate(this, function () { this._play(this._OnHidden); }));
			}
		},
		_play: function (animation) {
			if (animation) {
				AjaxControlToolkit.Animation.buildAnimation(animation, this.get_element()).play();
			}
		}
	};
	['OnShown', 'OnHidden', 'ModalPopupBehaviorID'].forEach(function (name) {
		behavior.prototype['get_' + name] = function () { return this['_' + name]; };
		behavior.prototype['set_' + name] = function (value) { this['_' + name] = value; };
	});
	behavior.registerClass('MelneNix.WebControls.AJAX.ModalPopupAnimationExtender.ModalPopupAnimationBehavior', Sys.UI.Behavior);
})(MelneNix.WebControls.AJAX.ModalPopupAnimationExtender);
